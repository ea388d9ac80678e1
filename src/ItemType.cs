/// <summary>
/// Item kinds, one stock each. The names are saved and parsed: stock names are "&lt;ItemType&gt;_STOCK",
/// pref keys start with "&lt;ItemType&gt;_KEY." and the putitem console command parses them, so keep
/// them as written.
/// </summary>
public enum ItemType
{
    BRANCHED_LOG,
    LOG,
    BRANCH,
    SHORT_LOG,
    BILLET,
    DEBARKED_LOG,
    COAL
}
