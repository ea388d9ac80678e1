/// <summary>
/// Saved as an int under "&lt;processType&gt;_UNLOCK", so the values must stay as they are.
/// locked_level waits for the required level; able_to_unlock can be bought with coins and
/// components.
/// </summary>
public enum ProcessUnlockState
{
    locked = 0,
    locked_level = 1,
    able_to_unlock = 2,
    unlocked = 3
}
