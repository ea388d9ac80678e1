/// <summary>
/// The economy values. The addv console command parses the names, ignoring case.
/// </summary>
public enum ValuesType
{
    COINS,
    GEMS,
    EXP,
    EXP_LEVEL
}
