/// <summary>
/// none is idle or suspended, waiting is between logs, and cutting takes strokes on the delivered
/// log.
/// </summary>
public enum BranchCutterState
{
    none,
    waiting,
    cutting
}

/// <summary>
/// A log is none until it reaches the cutter, branch_removal while its branches are cut, and
/// physics once it is dropped as a rigid body.
/// </summary>
public enum LogState
{
    none,
    branch_removal,
    physics
}

/// <summary>
/// State of the claw that delivers branched logs.
/// </summary>
public enum LogStreamState
{
    none,
    delivering_log,
    returning
}
