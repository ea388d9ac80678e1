/// <summary>
/// Texts and reward of one achievement stage; a handler holds one per star.
/// </summary>
[System.Serializable]
public class AchievementProperties
{
    public string headline;
    public string description;
    public AchievementReward reward;
}

/// <summary>
/// Values granted when a stage is claimed. A zero amount is not shown and not granted.
/// </summary>
[System.Serializable]
public struct AchievementReward
{
    public int coins;
    public int gems;
    public int exp;
}
