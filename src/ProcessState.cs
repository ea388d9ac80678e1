/// <summary>
/// State of a hands-on process as its controller reports it. The start button comes back only while
/// no process is running.
/// </summary>
public enum ProcessState
{
    none,
    blocked,
    running
}
