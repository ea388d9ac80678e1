/*
 * Shows the player's coins, gems, experience and level and animates them as GameData reports
 * changes. Initialize sets the static instance, subscribes the four change handlers and writes
 * current values without counting. Change handlers route into SetValueTextAnimated, which counts
 * the chosen text from start to end with a few punch pulses and, for experience, also moves the
 * progress bar. The achievements badge is refreshed after a delay at start and each time the tab
 * is shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Sirenix.OdinInspector;
using Vector3 = UnityEngine.Vector3;

public class ProcessTab : UITab
{
    public static ProcessTab instance;
    
    [Header("ProcessTab")] 
    public ProcessResourcesDrawer resourcesDrawer;
    public ValuesDrawer coinsDrawer;
    public ValuesDrawer gemsDrawer;
    public ValuesDrawer expDrawer;
    public ValuesDrawer expLevelDrawer;
    public UIProgressBar expProgressBar;

    
    public TextMeshProUGUI achievementNotificationValue;
    public RectTransform achievementNotificationGroup;

    public void Initialize()
    {
        instance = this;
        
        GameData.OnCoinsChanged += OnCoinsChanged;
        GameData.OnGemsChanged += OnGemsChanged;
        GameData.OnExpLevelChanged += OnExpLevelChanged;
        GameData.OnExpChanged += OnExpChanged;
        
        RefreshValuesInstant(ValuesType.COINS, GameData.Coins);
        RefreshValuesInstant(ValuesType.EXP_LEVEL, GameData.ExpLevel);
        RefreshValuesInstant(ValuesType.GEMS, GameData.Gems);
        RefreshExpInstant((int)GameData.Exp);
        resourcesDrawer.AwakeInitialize();
    }

    public void OnStartInitialize()
    {
        // Delayed by 0.3 seconds through CoroutineManager.
        CoroutineManager.instance.RunAction(() =>
        {
            Refresh();
        }, 0.3f);
    }

    public void Refresh()
    {
        SetAchievementsNotification(AchievementsManager.instance.GetNotificationValue());
    }

    /// <summary>
    /// A positive count restarts the badge from zero scale on every call, even if already visible;
    /// zero or less shrinks it and deactivates it once the shrink ends.
    /// </summary>
    public void SetAchievementsNotification(int count)
    {
        if (count > 0)
        {
            achievementNotificationGroup.localScale = new Vector3(0, 0, 0);
            achievementNotificationGroup.gameObject.SetActive(true);
            achievementNotificationGroup.DOScale(1, 0.3f).SetEase(Ease.OutBack);
            achievementNotificationValue.text = count.ToString();
        }
        else
        {
            achievementNotificationGroup.DOScale(0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                achievementNotificationGroup.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Any type other than COINS, GEMS or EXP falls to the level drawer. ValuesDrawer is a struct,
    /// so d holds copies of the drawer's references.
    /// </summary>
    public void RefreshValuesInstant(ValuesType type, int value)
    {
        ValuesDrawer d = new ValuesDrawer();

        if (type == ValuesType.COINS)
        {
            d = coinsDrawer;
        }
        else if (type == ValuesType.GEMS)
        {
            d = gemsDrawer;
        }
        else if (type == ValuesType.EXP)
        {
            d = expDrawer;
        }
        else
        {
            d = expLevelDrawer;
        }

        d.text.text = value.ToString();
        // Completes a running punch so the 10% punch is taken from the resting scale.
        d.transform.DOComplete();
        d.transform.DOPunchScale(d.transform.localScale * 0.1f, 0.3f, 10, 1f);
    }

    public void RefreshExpInstant(int value)
    {
        // Shows "value/required", with the required amount taken from SkillManager.
        expDrawer.text.text = value.ToString() + "/" + SkillManager.instance.GetExpToNextLevel();
        expProgressBar.SetValueInstant(SkillManager.instance.GetExpToNextLevelProgress(value));
    }

    public void OnCoinsChanged(int start, int end)
    {
        if(start == end) return;
        SetValueTextAnimated(start, end, ValuesType.COINS);
    }
    
    public void OnGemsChanged(int start, int end)
    {
        if(start == end) return;
        SetValueTextAnimated(start, end, ValuesType.GEMS);
    }
    
    public void OnExpChanged(int start, int end)
    {
        if (start == end) return;
        {
            Debug.Log("OnExpChanged");
            SetValueTextAnimated(start, end, ValuesType.EXP, "/" + SkillManager.instance.GetExpToNextLevel());
            expProgressBar.SetValue(SkillManager.instance.GetExpToNextLevelProgress(end));
        }
    }

    public void OnExpLevelChanged(int start, int end)
    {
        if(start == end) return;
        
        {
            SetValueTextAnimated(start, end, ValuesType.EXP_LEVEL);
            Debug.Log("SetExpTextAnimated " +SkillManager.instance.currentSkillLevel.startExpValue + SkillManager.instance.currentSkillLevel.endExpValue);
            // Passing the same value as start and end means no intermediate updates; the
            // experience text only changes when the tween ends, to startExpValue plus the
            // next-level suffix.
            SetValueTextAnimated(SkillManager.instance.currentSkillLevel.startExpValue, SkillManager.instance.currentSkillLevel.startExpValue, ValuesType.EXP, "/" + SkillManager.instance.GetExpToNextLevel());
            expProgressBar.SetValue(SkillManager.instance.GetExpToNextLevelProgress(end));
        }
    }

    public void SetValueTextAnimated(int start, int end, ValuesType valuesType, string textAdditionalString = "")
    {
        ValuesDrawer valueDrawer = new ValuesDrawer();

        if (valuesType == ValuesType.COINS)
        {
            valueDrawer = coinsDrawer;
        }
        else if(valuesType == ValuesType.GEMS)
        {
            valueDrawer = gemsDrawer;
        }
        else if(valuesType == ValuesType.EXP_LEVEL)
        {
            valueDrawer = expLevelDrawer;
        }
        else
        {
            expProgressBar.SetValue(SkillManager.instance.GetExpToNextLevelProgress(end));
            // For EXP the suffix is always rebuilt here, replacing whatever the caller passed.
            textAdditionalString = "/" + SkillManager.instance.GetExpToNextLevel();
            valueDrawer = expDrawer;
        }
        
        DOTween.Kill(this,true);
        // Kill with complete set to true finishes pending punches on the drawer before the new
        // count begins.
        DOTween.Kill(valueDrawer.transform,true);
        
        int newValue = start;
        int lastValue = start;
        float lastX = 0f;
        // x runs linearly from 0 to 1.01 in 0.3 seconds; Mathf.Lerp clamps x, so the overshoot
        // only helps the last frames reach end. Text changes only when the rounded value differs
        // and x has moved more than 0.3 since the last change, so at most three intermediate
        // updates appear. Example: 100 to 200 first shows about 131 once x passes 0.3.
        DOTween.To(() => 0f, (x) =>
        {
            newValue = Mathf.RoundToInt(Mathf.Lerp(start, end, x));
            if (lastValue != newValue && x > lastX + 0.3f)
            {
                valueDrawer.text.text = newValue + textAdditionalString;
                valueDrawer.transform.DOComplete();
                valueDrawer.transform.DOPunchScale(valueDrawer.transform.localScale * 0.075f, 0.3f, 10, 1f);
                lastValue = newValue;
                lastX = x;
            }
            
        }, 1.01f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The exact end value is written here whatever the intermediate steps showed;
            // UpdateSilentAddedValue is called only for experience.
            valueDrawer.text.text = end + textAdditionalString;
            if(valuesType == ValuesType.EXP)
                GameData.UpdateSilentAddedValue(valuesType);
        });
    }

    public override void Show(int direction, IUITab prevTab)
    {
        base.Show(direction, prevTab);

        // Waits for the slide, which lasts switchSpeed, plus 0.15 seconds before refreshing the
        // badge.
        CoroutineManager.instance.RunAction(() =>
        {
            Refresh();
        }, switchSpeed + 0.15f);
    }
    
    [System.Serializable]
    public struct ValuesDrawer
    {
        public TextMeshProUGUI text;
        public Transform transform;
    }

    #region Debug

    /// <summary>
    /// The [Button] attribute exposes this as an inspector button; it clears all
    /// EncryptedPlayerPrefs data.
    /// </summary>
    [Button]
    public void DeleteAllPlayerPrefs()
    {
        EncryptedPlayerPrefs.DeleteAll();
    }
    #endregion
}
