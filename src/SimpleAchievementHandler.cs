/*
 * Tracks a counter against per-stage targets, with one claimable reward per stage. Increment and
 * ClaimReward both end in CheckForUp, which flags a pending reward and raises OnAchievementUp when
 * the current target is met. Initialize must run first because it loads the saved state and sets
 * starsCount, which every index clamp uses. SaveProgress writes the same keys back.
 */
using UnityEngine;
using Common;

public class SimpleAchievementHandler : AchievementHandler
{
    public int currentValue;
    /// <summary>
    /// Holds one target per stage, indexed like stageProperties, so it needs at least
    /// stageProperties.Length entries.
    /// </summary>
    public int[] targetValues = {50, 250, 1000};

    public override AchievementProgress GetProgress()
    {
        Debug.Log(Mathf.Clamp(progress.starsProgress,0,progress.starsCount));
        // Once every stage is claimed, starsProgress equals starsCount, and the clamp keeps
        // showing the last stage's target.
        progress.progressBarValue = Mathf.Clamp01((float) currentValue / targetValues[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)]);
        progress.progressBarText = currentValue + "/" + targetValues[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)];
        return progress;
    }

    public override AchievementProperties GetCurrentProperties()
    {
        return stageProperties[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)];
    }

    public override AchievementPopupArgs GetPopupArgs()
    {
        AchievementProperties properties = GetCurrentProperties();
        return new AchievementPopupArgs
        {
            header = properties.headline,
            startValue = 0,
            endValue = targetValues[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)],
            maxValue = targetValues[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)]
        };
    }

    public override void Increment(int value)
    {
        currentValue += value;
        CheckForUp();
    }
    
    protected virtual void CheckForUp()
    {
        int stageProgress = progress.starsProgress;
        // The pending-flag check stops the event from firing again on each Increment until the
        // reward is claimed.
        if (stageProgress < progress.starsCount && !progress.needsToClaimReward &&
            currentValue >= targetValues[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)])
        {
            progress.needsToClaimReward = true;
            if (OnAchievementUp != null)
            {
                OnAchievementUp(new AchievementUpArgs
                {
                    type = type,
                    handler = this,
                    reward = stageProperties[Mathf.Clamp(progress.starsProgress, 0, progress.starsCount - 1)].reward
                });
            }
        }
    }

    public override void ClaimReward()
    {
        if (progress.needsToClaimReward)
        {
            progress.needsToClaimReward = false;
            if (progress.starsProgress < progress.starsCount)
            {
                progress.starsProgress++;
                // Rechecks at once: with targets 50, 250, 1000 and currentValue 300, claiming
                // stage 0 moves to stage 1, and 300 >= 250 flags the next reward immediately.
                CheckForUp();
            }
        }
    }

    public override void Initialize()
    {
        currentValue = EncryptedPlayerPrefs.GetInt(type + "value", 0);
        progress.starsProgress = EncryptedPlayerPrefs.GetInt(type + "star", 0);
        progress.needsToClaimReward = EncryptedPlayerPrefs.GetInt(type + "claim", 0) == 1;
        // Set before CheckForUp, which uses it for its bounds.
        progress.starsCount = stageProperties.Length;
        CheckForUp();
    }

    public override void SaveProgress()
    {
        EncryptedPlayerPrefs.SetInt(type + "value", currentValue, true);
        EncryptedPlayerPrefs.SetInt(type + "star", progress.starsProgress, true);
        EncryptedPlayerPrefs.SetInt(type + "claim", progress.needsToClaimReward ? 1 : 0, true);
    }
}
