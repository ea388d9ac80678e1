/// <summary>
/// Four contiguous values from none = 0; CraftableItemDrawer wraps back to none after value 3.
/// Only none and locked_level are recomputed from the level.
/// </summary>
public enum CraftableItemState
{
    none = 0,
    locked = 1,
    locked_level = 2,
    unlocked = 3
}
