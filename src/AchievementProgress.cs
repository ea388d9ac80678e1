/// <summary>
/// A struct: handlers write its fields in place and hand out copies. starsProgress counts earned
/// stars and stops at starsCount, the number of stages.
/// </summary>
public struct AchievementProgress
{
    public int starsProgress;
    public int starsCount;
    public bool needsToClaimReward;
    public float progressBarValue;
    public string progressBarText;
}
