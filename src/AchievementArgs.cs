/// <summary>
/// What the achievement popup counts: from startValue to endValue out of maxValue.
/// </summary>
public class AchievementPopupArgs
{
    public string header;
    public int startValue;
    public int endValue;
    public int maxValue;
}

/// <summary>
/// Sent when a stage target is reached and its reward becomes claimable.
/// </summary>
public class AchievementUpArgs
{
    public Achievement type;
    public AchievementHandler handler;
    public AchievementReward reward;
}
