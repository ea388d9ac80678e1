/*
 * Builds and runs the achievements notification dialog. Initialize creates one item drawer per
 * handler in the manager, in the same order, and computes a vertical band around the screen. Every
 * scroll then culls items, hiding those outside the band and activating and refreshing those that
 * enter it. Opening clears each item's active flag and culls, so every visible item is refreshed
 * with current progress. NAchievements is the matching notification: clearable, without
 * expiration, and kept on reset and exit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NAchievementsDialog : InGameNotificationDialog<NAchievements>
{
    public RectTransform dialogBackgroundHolder;
    public AchievementsManager manager;
    public ScrollRect scrollRect;

    public Transform listRoot;
    public List<AchievementItemDrawer> instantiatedItems;
    public AchievementItemDrawer itemPrefab;

    [Header("Other")]
    public Color background1CustomColor;
    public Color background2CustomColor;

    private List<AchievementHandler> achievements;

    /// <summary>
    /// World-space Y band used for culling: x is the lower limit and y the upper.
    /// </summary>
    private Vector2 mMItemCullingY;

    /// <summary>
    /// Must run before the dialog opens or scrolls, because OnAboutToOpen and CullItems use the
    /// lists built here.
    /// </summary>
    public void Initialize ()
    {
        instantiatedItems = new List<AchievementItemDrawer>();

        achievements = manager.achievementHandlers;

        for (int i = 0; i < achievements.Count; i++)
        {
            instantiatedItems.Add(Instantiate(itemPrefab, listRoot));
            instantiatedItems[i].Initialize(manager, achievements[i].type);

            // Odd rows get the custom background colors, which gives alternating stripes.
            if (i % 2 == 1)
                instantiatedItems[i].SetBackgroundColor(background1CustomColor, background2CustomColor);
        }

        scrollRect.onValueChanged.AddListener(OnScroll);

        var culling1 = FXManager.ScreenPercentToWorld(new Vector2(0, 0));
        var culling2 = FXManager.ScreenPercentToWorld(new Vector2(0, 1));

        // Extends the screen's bottom-to-top span by 30% on each side; for example, world Y 0 to
        // 1000 gives a band of -300 to 1300.
        mMItemCullingY = new Vector2(culling1.y - (culling2.y - culling1.y) * 0.3f, culling2.y + (culling2.y - culling1.y) * 0.3f);
    }

    private void OnDrawGizmos ()
    {
        Gizmos.DrawSphere(new Vector3(0, mMItemCullingY.x, 0), 50);
        Gizmos.DrawSphere(new Vector3(0, mMItemCullingY.y, 0), 50);
    }

    private void OnScroll (Vector2 velocity)
    {
        CullItems();
    }

    protected override void OnAboutToOpen ()
    {
        manager.OnDialogAboutToOpen();

        // Clearing the flags makes the cull below treat every in-band item as newly appearing and
        // refresh it.
        for (int i = 0; i < instantiatedItems.Count; i++)
            instantiatedItems[i].isActive = false;

        Refresh();
    }

    private void RefreshAchievementItemOnAppear (AchievementItemDrawer item)
    {
        var h = achievements.Find(x => x.type == item.type);
        var p = h.GetProgress();

        // Clamps star progress into 0..starsCount-1 to pick a valid stage; for example, 3 stars
        // earned out of 3 selects stage index 2.
        item.Refresh(h.stageProperties[Mathf.Clamp(p.starsProgress, 0, p.starsCount - 1)], h.GetProgress(), false);
    }

    private void CullItems ()
    {
        for (int i = 0; i < instantiatedItems.Count; i++)
        {
            // The isActive flag makes each item switch state only once, so SetActive and the
            // refresh are not repeated on every scroll event.
            if (instantiatedItems[i].rootRect.position.y > mMItemCullingY.y || instantiatedItems[i].rootRect.position.y < mMItemCullingY.x)
            {
                if (instantiatedItems[i].isActive)
                {
                    instantiatedItems[i].groupRoot.gameObject.SetActive(false);
                    instantiatedItems[i].isActive = false;
                }
            }
            else
            {
                if (!instantiatedItems[i].isActive)
                {
                    instantiatedItems[i].groupRoot.gameObject.SetActive(true);
                    instantiatedItems[i].isActive = true;
                    RefreshAchievementItemOnAppear(instantiatedItems[i]);
                }
            }
        }
    }

    public void Refresh (Achievement type)
    {
        RefreshAchievementItemOnAppear(instantiatedItems.Find(x => x.type == type));
    }

    private void Refresh ()
    {
        CullItems();
    }

    protected override void OnAboutToReturn ()
    {

    }

    protected override void OnIGNHasBeenSet ()
    {
        // Sizes the dialog from the background holder's rect.
        customSize = dialogBackgroundHolder.rect.size;
    }

    protected override void OnOpened ()
    {

    }

    protected override void OnRemovedFromList ()
    {

    }

    protected override void OnReturned ()
    {

    }

    public void Close ()
    {
        Close(false);
    }
}

public class NAchievements : InGameNotification
{
    public override System.DateTime Expiration => base.Expiration;
    public override bool IsClearable => true;
    public override IGN Type => IGN.Achievements;
    public override bool RemoveOnReset => false;
    public override bool RemoveOnExit => false;
    public override bool HasExpiration => false;

    public override void OnCreated ()
    {
        base.OnCreated();
        Debug.Log("NSettingsCreated");
    }
}
