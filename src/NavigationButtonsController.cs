/*
 * Drives a bottom navigation bar of five tabs laid over a screen split into six equal segments:
 * the active tab spans two segments and each other tab sits collapsed in one. Initialize computes
 * anchored x targets from the canvas size, hides all labels and animates tab 2 in. A tap on the
 * background button is mapped to a segment, which picks a tab to the left or right of the active
 * one. LeftTab and RightTab collapse the tabs passed over, expand the target with DOTween and ask
 * the tabs controller on GameCanvas to show the matching content tab.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NavigationButtonsController : MonoBehaviour
{
    public SimpleButton backgroundButton;
    public RectTransform backgroundButtonRect;

    public RectTransform selectedRect;
    public RectTransform[] borderRects;

    public RectTransform rootRect;
    
    public CanvasScaler canvasScaler;

    public NavigationTab[] tabs;

    [Serializable]
    public struct NavigationTab
    {
        public RectTransform rect;
        public Image image;
        public TextMeshProUGUI text;
    }

    /// <summary>
    /// Filled by Initialize, overwriting any serialized values; only the x components are read, in
    /// canvas units. centres and borders get five entries, collapsedCentres six.
    /// </summary>
    [SerializeField] private Vector2[] centres;
    [SerializeField] private Vector2[] collapsedCentres;
    [SerializeField] private Vector2[] borders;

    /// <summary>
    /// Bounds the border loops to segmentsCount - 1 = 4 border rects, the gaps between five tabs.
    /// </summary>
    private const int segmentsCount = 5;

    public Vector2 canvasSize;

    public Vector2 tabsShownOffsetMin;
    public Vector2 tabsShownOffsetMax;
    public Vector2 tabsHiddenOffsetMin;
    public Vector2 tabsHiddenOffsetMax;
    
    public Vector2 tabExpandedSize;
    
    public float targetRectScale = 1.275f;

    public float collapsedTabYPos;
    public float activatedTabYPos;
    [SerializeField] private float tabChangeDelay = 0.5f;
    [SerializeField] private float animationDuration = 1.3f;

    /// <summary>
    /// Initialize resets this to 0 and RightTab then sets it to 2, so the serialized value is
    /// overwritten.
    /// </summary>
    [SerializeField] private int activeTabID = 2;
    /// <summary>
    /// Left and right segment covered by the expanded tab, always activeTabID and activeTabID + 1
    /// after a tab change.
    /// </summary>
    private int activeSegment0ID = 0;
    private int activeSegment1ID = 0;

    /// <summary>
    /// Cached in pixels at Initialize, the same units as the pointer position read in
    /// BackgroundPointerDown.
    /// </summary>
    private float screenWidth;
    
    /// <summary>
    /// Starts at float.MinValue so the first tap is never throttled.
    /// </summary>
    private float lastTabChangeTime = float.MinValue;

    public void Initialize()
    {
        screenWidth = Screen.width;
        canvasSize = FUtils.TargetCanvasSize();
        
        // Example with canvas width 1080: centres and borders x are 180, 360, 540, 720, 900, the
        // (i + 1) sixths where an expanded two-segment tab is centred; collapsedCentres x are 90,
        // 270, ..., 990, the middle of each sixth.
        centres = new Vector2[5];
        borders = new Vector2[5];
        collapsedCentres = new Vector2[6];

        for (int i = 0; i < 5; i++)
        {
            centres[i] = new Vector2(canvasSize.x / 6f + (i / 6f) * canvasSize.x,
                backgroundButtonRect.anchoredPosition.y);

            borders[i] =
                new Vector2((i + 1) / 6f * canvasSize.x, backgroundButtonRect.anchoredPosition.y);
        }

        for (int i = 0; i < 6; i++)
        {
            collapsedCentres[i] = new Vector2(canvasSize.x / 6f / 2f + i / 6f * canvasSize.x,
                backgroundButtonRect.anchoredPosition.y);
        }

        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].text.canvasRenderer.SetAlpha(0);
        }

        activeTabID = 0;
        activeSegment0ID = 0;
        activeSegment1ID = 0;

        // Collapses tabs 0 and 1 into segments 0 and 1 and expands tab 2 over segments 2 and 3.
        // Initialize should run once, since each call adds another pointer handler below.
        RightTab(0, 2);

        backgroundButton.OnPointerDownEvent += BackgroundPointerDown;
    }

    private void BackgroundPointerDown(PointerEventData e)
    {
        // Taps within tabChangeDelay seconds of the last tab change are ignored; pop animations on
        // the active tab do not reset this timer.
        if (Time.time <= lastTabChangeTime + tabChangeDelay) return;
        
        // Example: on a 1080 pixel screen a tap at x = 950 gives floor(5.28) = 5; with tab 2
        // active on segments 2 and 3 that is right of activeSegment1ID, so tab 5 - 1 = 4 is
        // chosen.
        int segmentID = Mathf.FloorToInt(e.position.x / screenWidth * 6);
        
        if (segmentID == activeSegment0ID || segmentID == activeSegment1ID)
        {
            ClickSameSegment();
        }
        else if(segmentID < activeSegment0ID)
        {
            LeftTab(activeTabID, segmentID);
            lastTabChangeTime = Time.time;
        }
        else if (segmentID > activeSegment1ID)
        {
            // Right of the expanded tab each segment is shifted by the extra segment the active
            // tab covers, hence minus one; on the left, segment index equals tab index.
            RightTab(activeTabID, segmentID - 1);
            lastTabChangeTime = Time.time;
        }
    }

    private void LeftTab(int currentTabID, int targetTabID)
    {
        // Tabs between target and current now lie right of the expanded tab, so tab i moves to
        // segment i + 1. Example: current 3, target 1 moves tabs 2 and 3 to segments 3 and 4.
        for (int i = targetTabID+1; i <= currentTabID; i++)
        {
            CollapseTab(i, i + 1, tabs[i]);
        }

        ActivateTabFromLeft(currentTabID, targetTabID, tabs[targetTabID]);
        
        activeTabID = targetTabID;
        activeSegment0ID = activeTabID;
        activeSegment1ID = activeTabID + 1;

        GameCanvas.instance.tabsController.ShowTab(activeTabID);
    }

    private void RightTab(int currentTabID, int targetTabID)
    {
        // Tabs passed over now lie left of the expanded tab, so tab i keeps segment i. Example:
        // current 0, target 2 moves tabs 0 and 1 to segments 0 and 1.
        for (int i = currentTabID; i < targetTabID; i++)
        {
            CollapseTab(i, i, tabs[i]);
        }

        ActivateTabFromRight(currentTabID, targetTabID, tabs[targetTabID]);
        
        activeTabID = targetTabID;
        activeSegment0ID = activeTabID;
        activeSegment1ID = activeTabID + 1;
        
        GameCanvas.instance.tabsController.ShowTab(activeTabID);
    }

    private void ClickSameSegment()
    {
        PopUpAnimation(tabs[activeTabID]);
    }

    private void PopUpAnimation(NavigationTab b)
    {
        // Finishes a running punch first so the new 15% punch is based on the resting scale, not a
        // mid-punch one.
        b.rect.DOComplete();
        b.rect.DOPunchScale(b.rect.localScale * 0.15f, 0.3f * animationDuration, 10, 1f);
    }

    private void ActivateTabFromLeft(int currentTabID, int tabID, NavigationTab t)
    {
        Vector2 size = tabExpandedSize;

        t.rect.DOSizeDelta(size, 0.5f * animationDuration);
        t.rect.DOAnchorPos(new Vector2(centres[tabID].x, activatedTabYPos), 0.3f * animationDuration);

        selectedRect.DOSizeDelta(size, 0.5f * animationDuration);
        selectedRect.DOAnchorPosX(centres[tabID].x, 0.3f * animationDuration);

        // Borders left of the target sit at borders[i]; those from the target on shift one sixth
        // right, skipping the boundary inside the expanded tab. Example tabID 2: borders at 1, 2,
        // 4 and 5 sixths.
        for (int i = 0; i < tabID; i++)
        {
            borderRects[i].DOAnchorPosX(borders[i].x, 0.3f * animationDuration);
        }
        
        for (int i = tabID; i < segmentsCount-1; i++)
        {
            borderRects[i].DOAnchorPosX(borders[i+1].x, 0.3f * animationDuration);
        }

        tabs[tabID].rect.DOScale(targetRectScale, 0.7f * animationDuration).SetEase(Ease.OutElastic);
        DOTween.Complete(tabs[currentTabID]);
        tabs[currentTabID].rect.DOScale(1, 0.2f * animationDuration);

        t.text.CrossFadeAlpha(1, 0.3f * animationDuration, true);
    }

    /// <summary>
    /// Same steps as ActivateTabFromLeft; the direction only changes which tabs the caller
    /// collapsed.
    /// </summary>
    private void ActivateTabFromRight(int currentTabID, int tabID, NavigationTab t)
    {
        Vector2 size = tabExpandedSize;

        t.rect.DOSizeDelta(size, 0.5f * animationDuration);
        t.rect.DOAnchorPos(new Vector2(centres[tabID].x, activatedTabYPos), 0.3f * animationDuration);

        selectedRect.DOSizeDelta(size, 0.5f * animationDuration);
        selectedRect.DOAnchorPosX(centres[tabID].x, 0.3f * animationDuration);

        for (int i = 0; i < tabID; i++)
        {
            borderRects[i].DOAnchorPosX(borders[i].x, 0.3f * animationDuration);
        }

        for (int i = tabID; i < segmentsCount-1; i++)
        {
            borderRects[i].DOAnchorPosX(borders[i+1].x, 0.3f * animationDuration);
        }
        
        tabs[tabID].rect.DOScale(targetRectScale, 0.7f * animationDuration).SetEase(Ease.OutElastic);
        DOTween.Complete(tabs[currentTabID]);
        tabs[currentTabID].rect.DOScale(1, 0.2f * animationDuration);

        t.text.CrossFadeAlpha(1, 0.3f * animationDuration, true);
    }

    private void CollapseTab(int tabID, int segmentID, NavigationTab t)
    {
        // A collapsed tab is half the expanded width, one segment instead of two.
        Vector2 size = tabExpandedSize;
        size.x *= 0.5f;
        
        // Jumps running tweens on the rect to their end before starting new ones, so size and
        // position tweens do not overlap.
        t.rect.DOComplete();
        t.rect.DOSizeDelta(size, 0.5f * animationDuration);
        t.rect.DOAnchorPos(new Vector2(collapsedCentres[segmentID].x, collapsedTabYPos), 0.3f * animationDuration);

        t.text.CrossFadeAlpha(0, 0.3f * animationDuration, true);
    }

    /// <summary>
    /// Slides the bar between the hidden and shown offsets over half of animationDuration.
    /// </summary>
    public void ShowTabs(bool show)
    {
        if (show)
        {
            // x = 0 gives the tabsHidden offsets and x = 1 the tabsShown offsets; the getter
            // returns a constant, so each call starts from the far end rather than the current
            // position.
            DOTween.To(() => 0f, (x) =>
            {
                rootRect.offsetMin = Vector2.Lerp(tabsHiddenOffsetMin, tabsShownOffsetMin, x);
                rootRect.offsetMax = Vector2.Lerp(tabsHiddenOffsetMax, tabsShownOffsetMax, x);
            }, 1, 0.5f*animationDuration).SetEase(Ease.OutCubic);
        }
        else
        {
            DOTween.To(() => 1f, (x) =>
            {
                rootRect.offsetMin = Vector2.Lerp(tabsHiddenOffsetMin, tabsShownOffsetMin, x);
                rootRect.offsetMax = Vector2.Lerp(tabsHiddenOffsetMax, tabsShownOffsetMax, x);
            }, 0, 0.5f*animationDuration).SetEase(Ease.OutCubic);
        }
    }
}
