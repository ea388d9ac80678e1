/// <summary>
/// Kind of an in-game notification. InGameNotificationManager.itemPrefabs is indexed by these values,
/// so a created notification of type Woodman uses itemPrefabs[4].
/// </summary>
public enum IGN
{
    Achievements,
    Orders,
    Settings,
    SkillRise,
    Woodman
}
