/// <summary>
/// fitted means the whole amount went in; overflow means the stock was filled to capacity and the
/// rest dropped.
/// </summary>
public enum ItemPutResultInfo
{
    fitted,
    overflow
}
