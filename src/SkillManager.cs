/*
 * Holds the player's current skill level, chosen from skillLevels by exp level, and raises a
 * skill-rise notice whenever exp reaches that level's endExpValue. Applying the notice moves to
 * the level's targetLevel, stores it in GameData, saves and broadcasts the old and new levels.
 * Closing the dialog checks again so leftover exp can raise the next notice.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class SkillManager : SerializedMonoBehaviour
{
    public static SkillManager instance;

    public GameData gameData;

    public SkillLevel[] skillLevels;

    public SkillLevel currentSkillLevel;

    public static Action<SkillLevel, SkillLevel> OnExpLevelChanged;
    public static Action OnCloseSkillRiseDialog;

    public void Initialize()
    {
        instance = this;
    }

    /// <summary>
    /// Must run after GameData has loaded ExpLevel. The level is clamped into the array, so level 0
    /// maps to index 0 and level 12 with 10 entries to index 9.
    /// </summary>
    public void LoadData()
    {
        int eLevel = GameData.ExpLevel;
        eLevel = Mathf.Clamp(eLevel, 1, skillLevels.Length);
        currentSkillLevel = skillLevels[eLevel - 1];
        GameData.OnExpChanged += OnExpChanged;
    }

    public void OnExpChanged(int start, int end)
    {
        Debug.Log("Changed");
        if (end >= currentSkillLevel.endExpValue)
        {
            InGameNotificationManager.instance.Create<NSkillRise>(new NSkillRise(SkillManager.instance.currentSkillLevel));
        }
    }

    /// <summary>
    /// Runs after the dialog closes, so exp that also covers the following level raises another
    /// notice. The level itself advances when that notice's dialog applies it.
    /// </summary>
    public void CheckForLevelUp()
    {
        if (GameData.Exp >= currentSkillLevel.endExpValue)
        {
            InGameNotificationManager.instance.Create<NSkillRise>(new NSkillRise(SkillManager.instance.currentSkillLevel));
        }
    }

    public int GetExpToNextLevel()
    {
        return currentSkillLevel.endExpValue;
    }

    /// <summary>
    /// Returns -1 until Initialize has set the instance.
    /// </summary>
    public static int GetExpLevel()
    {
        if (instance != null)
            return instance.currentSkillLevel.level;
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Fraction through the current level, not clamped: start 100, end 200 and exp 150 give 0.5,
    /// and exp past the end gives more than 1.
    /// </summary>
    public float GetExpToNextLevelProgress(int currentExp)
    {
        return (currentExp - currentSkillLevel.startExpValue) / (float)(currentSkillLevel.endExpValue - currentSkillLevel.startExpValue);
    }

    /// <summary>
    /// Setting GameData.ExpLevel fires GameData's level event before the save; this class's own
    /// event follows with the SkillLevel objects.
    /// </summary>
    public void ApplyCurrentSkillRise()
    {
        Debug.LogError("Apply");
        SkillLevel prevSkillLevel = currentSkillLevel;
        int eLevel = currentSkillLevel.targetLevel;
        eLevel = Mathf.Clamp(eLevel, 1, skillLevels.Length);
        currentSkillLevel = skillLevels[eLevel - 1];
        GameData.ExpLevel = eLevel;
        GameData.instance.SaveAllData();
        if (OnExpLevelChanged != null)
        {
            OnExpLevelChanged(prevSkillLevel, currentSkillLevel);
        }
    }

    /// <summary>
    /// Listeners hear about the close before CheckForLevelUp can create the next notice.
    /// </summary>
    public void CloseSkillRiseDialog()
    {
        if (OnCloseSkillRiseDialog != null)
        {
            OnCloseSkillRiseDialog();
        }
        CheckForLevelUp();
    }
}

/// <summary>
/// Base for code that applies a skill attribute passed as an untyped object.
/// </summary>
public abstract class SkillAttributeApplier
{
    public abstract void Apply(object attribute);
}

/// <summary>
/// Base for a UI component that draws a skill attribute and reacts when its view closes.
/// </summary>
public abstract class SkillAttributeDrawer : MonoBehaviour
{
    public abstract void Draw(object attribute);
    public abstract void OnClose();
}
