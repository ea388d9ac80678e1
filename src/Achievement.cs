/// <summary>
/// One value per achievement handler. The names prefix the saved keys ("value", "star", "claim"),
/// so keep them as written.
/// </summary>
public enum Achievement
{
    COLLECT_LOG,
    COLLECT_BRANCH,
    DO_SAW_LOG,
    CHOP_SHORTLOG,
    LAUNCH_FURNACE
}
