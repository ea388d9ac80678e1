/// <summary>
/// Marks the behaviours that SinglentonMonoBehaviour registers with UnitySinglenton.
/// </summary>
public interface ISinglentonMonoBehaviour
{
}
