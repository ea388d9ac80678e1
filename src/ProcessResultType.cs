/// <summary>
/// Result of starting a process. Only success and no_resources get a response from the canvas.
/// </summary>
public enum ProcessStartResultType
{
    success,
    no_resources,
    error
}

/// <summary>
/// Result of suspending a process: is_running while the branch stage may not stop yet,
/// access_blocked while the furnace is not burning or waiting to be collected.
/// </summary>
public enum ProcessSuspendResultType
{
    success,
    is_running,
    access_blocked
}
