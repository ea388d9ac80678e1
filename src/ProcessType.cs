/// <summary>
/// Production processes. Saved by name under "&lt;ProcessType&gt;_UNLOCK", so keep the names as
/// written. GET_BRANCHED_LOG is the automated stream that delivers branched logs
/// (GetBranchedLogPPH); the others are the hands-on processes, one scene each.
/// </summary>
public enum ProcessType
{
    GET_BRANCHED_LOG,
    CUT_BRANCHED_LOG,
    CUT_LOG,
    CUT_SHORT_LOG,
    DEBARKING,
    FURNACE_COAL
}
