/*
 * Keeps a list of achievement handlers and routes achievement events and actions through them.
 * Initialize subscribes to each handler's level-up event and to the experience events, then
 * initializes the handlers and the dialog. When a handler levels up, its popup arguments join a
 * queue. The popup drawer shows queued popups one at a time, and its end-of-show event pulls the
 * next one or hides the drawer. Increments and claims go to the handler whose type matches, and
 * the notification value counts handlers that have an unclaimed reward.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class AchievementsManager : SerializedMonoBehaviour
{
    /// <summary>
    /// Set by Initialize, so it refers to the most recently initialized manager.
    /// </summary>
    public static AchievementsManager instance;

    [ValidateInput("CheckIfPrefab", "[ONLY PREFAB EDITING]", InfoMessageType.Error)]
    public NAchievementsDialog dialog;
    public Canvas achievementCanvas;

    public List<AchievementHandler> achievementHandlers;

    [Header("Popup")]
    public AchievementPopup popupDrawer;
    /// <summary>
    /// First-in-first-out queue of popups waiting for the drawer; index 0 is the next one shown.
    /// </summary>
    List<AchievementPopupArgs> popupsToShow;

    public void Initialize()
    {
        instance = this;

        popupsToShow = new List<AchievementPopupArgs>();

        popupDrawer.OnEndShow += OnEndShowPopup;

        SkillManager.OnExpLevelChanged += OnExpLevelChanged;
        GameData.OnExpChanged += OnExpChanged;

        for (int i = 0; i < achievementHandlers.Count; i++)
        {
            // Subscribing before the handler's Initialize means a level-up raised during that call
            // is still queued, which needs popupsToShow to exist already.
            achievementHandlers[i].OnAchievementUp += HandleAchievementUp;
            achievementHandlers[i].Initialize();
        }

        dialog.Initialize();

    }

    /// <summary>
    /// Counts handlers whose progress flags a reward to claim; for example, two pending rewards
    /// among five handlers give 2.
    /// </summary>
    public int GetNotificationValue()
    {
        int nv = 0;

        for (int i = 0; i < achievementHandlers.Count; i++)
        {

            if (achievementHandlers[i].GetProgress().needsToClaimReward)
                nv++;

        }

        return nv;
    }

    public void SaveData()
    {
        for (int i = 0; i < achievementHandlers.Count; i++)
        {
            achievementHandlers[i].SaveProgress();
        }
    }

    public void IncrementAchievement(Achievement type, int value)
    {
        // Assumes a handler with this type is in the list; Find uses the first match.
        achievementHandlers.Find(x => x.type == type).Increment(value);
    }

    /// <summary>
    /// Runs when the drawer finishes a popup, so the queue drains one popup per show cycle before
    /// the drawer is switched off.
    /// </summary>
    void OnEndShowPopup()
    {
        if (popupsToShow.Count > 0)
        {
            ShowLeftPopup();
        }
        else
        {
            popupDrawer.gameObject.SetActive(false);
        }
    }

    void HandleAchievementUp(AchievementUpArgs a)
    {
        popupsToShow.Add(a.handler.GetPopupArgs());
        ShowLeftPopup();
    }

    /// <summary>
    /// Both callers reach this only with a non-empty queue. While a popup is already showing, the
    /// new entry stays queued until OnEndShowPopup calls back here.
    /// </summary>
    void ShowLeftPopup()
    {
        popupDrawer.gameObject.SetActive(true);
        if (!popupDrawer.IsShowing)
        {
            popupDrawer.Show(popupsToShow[0]);
            popupsToShow.RemoveAt(0);
        }
    }

    /// <summary>
    /// Claims on the first handler matching the type, then has the dialog redraw that achievement's
    /// entry.
    /// </summary>
    public void HandleAchievementClaim(Achievement type, AchievementItemDrawer drawer)
    {
        achievementHandlers.Find(x => x.type == type).ClaimReward();
        dialog.Refresh(type);
    }

    public void OnDialogAboutToOpen()
    {
    }

    public void OnExpLevelChanged(SkillLevel prev, SkillLevel current)
    {
    }

    public void OnExpChanged(int prev, int current)
    {
    }

    #region Odin

    #region Validation

    /// <summary>
    /// Passes only when the object's scene has no name, as for an object that isn't placed in a
    /// loaded scene.
    /// </summary>
    bool CheckIfPrefab(NAchievementsDialog value) => this.gameObject.scene.name == null;

    #endregion

    #endregion
}
