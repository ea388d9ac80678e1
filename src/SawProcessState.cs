/// <summary>
/// blocked ignores input until StartProcess. none waits for a press, moving follows the drag, and
/// cutting waits for the cut to finish.
/// </summary>
public enum SawProcessState
{
    blocked,
    none,
    moving,
    cutting
}
