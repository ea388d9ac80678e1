/// <summary>
/// One input or output entry of an automated process stream.
/// </summary>
[System.Serializable]
public class ProductionItem
{
    public ItemType itemType;
}
