/*
 * Defines the contract for an achievement handler: per-stage properties, progress state managed by
 * subclasses, and a callback that subclasses invoke when a stage's target is reached.
 */
using System;
using Common;

public abstract class AchievementHandler
{
    public Achievement type;
    public AchievementProperties[] stageProperties;

    protected AchievementProgress progress;

    public Action<AchievementUpArgs> OnAchievementUp;
    
    public abstract void Initialize();

    public abstract void Increment(int value);
    public abstract void SaveProgress();
    public abstract void ClaimReward();
    public abstract AchievementProgress GetProgress();
    public abstract AchievementProperties GetCurrentProperties();
    public abstract AchievementPopupArgs GetPopupArgs();
}
