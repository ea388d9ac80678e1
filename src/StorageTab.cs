/*
 * Lists one storage item per industrial process and keeps at most one of them expanded behind a
 * dimming shadow mask. Initialize wires each item to its process data and production stream, hooks
 * the mask so tapping it shrinks the expanded item, and starts an endless pulse tween. The other
 * methods fan progress, supplement, tick and refresh calls out to the items, matching them by
 * processType.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StorageTab : UITab
{
    public List<UIStorageListItem> items;
    public UIStorageListItem expandedItem;
    public Image shadowMaskImage;
    public SimpleButton shadowMaskButton;
    public WoodTypedStock<BranchedLogItem> branchedLogStock;

    public Tween fullFilledAnimTween;
    /// <summary>
    /// Written by the looping tween started in Initialize, always within 0 to 1.
    /// </summary>
    public float fullFilledAnimTweenValue;

    public void Initialize()
    {
        for (int i = 0; i < items.Count; i++)
        {
            var process = GameData.instance.GetIndustrialProcess(items[i].processType);
            items[i].storageTab = this;
            items[i].Initialize();
            items[i].InitializeStock(process.GetInputItemsProcesses(), process.GetOutputItemsProcesses());
            items[i].SetProductionSpeed(Game.instance.processItemsController.GetProcessStream(items[i].processType).supplementSpan);
        }

        shadowMaskButton.OnPointerUpEvent += (e) =>
        {
            if (expandedItem != null)
            {
                expandedItem.Shrink();
            }

            ShowShadowMask(false);
            expandedItem = null;
        };

        fullFilledAnimTween = DOTween.To(() => 0f, (x) =>
        {
            // Triangle pulse: 0 at x = 0 and x = 1, peaking at 1 when x = 0.5; for example x =
            // 0.25 gives 0.5. Repeats forever on a 5 second OutExpo cycle.
            fullFilledAnimTweenValue = Mathf.Clamp01(1f - 2f*Mathf.Abs(x-.5f));
        }, 1, 5).SetEase(Ease.OutExpo).SetLoops(-1);

        Refresh();
    }
    
    public void RefreshProgressBars(Dictionary<ProcessType, float> stockProgress)
    {
        // Loops over the dictionary's count but indexes items, so items needs at least that many
        // entries and each item's processType must be a key.
        for (int i = 0; i < stockProgress.Count; i++)
        {
            items[i].RefreshProgressBar(stockProgress[items[i].processType]);
        }
    }

    public void RefreshProgressBarInstant(ProcessType processType, float progress)
    {
        FUtils.Get(ref items, x => x.processType == processType).RefreshProgressBarInstant(progress);
    }

    public void OnGetSupplement(ProcessType processType)
    {
        var item = FUtils.Get(ref items, x => x.processType == processType);
        // Progress resets to zero before the item handles the supplement and redraws.
        item.RefreshProgressBar(0);
        item.OnGetSupplement();
        item.Refresh();
    }

    public void TickUpdate()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].TickUpdate();
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Refresh();
        }
    }

    public void Refresh(ProcessType processType)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].processType == processType)
            {
                items[i].Refresh();
            }
        }
    }

    /// <summary>
    /// Only one item stays expanded: the previous one is shrunk while expandedItem still points at
    /// it, then replaced, and the mask is shown again.
    /// </summary>
    public void OnExpandItem(UIStorageListItem item)
    {
        if (expandedItem == null)
        {
            expandedItem = item;
            ShowShadowMask(true);
        }
        else
        {
            expandedItem.Shrink();
            expandedItem = item;
            ShowShadowMask(true);
        }
        
    }
    
    public void OnShrinkItem(UIStorageListItem item)
    {
        // Shrinks of items other than the expanded one are ignored, so they cannot hide the mask
        // for another item.
        if (expandedItem == item)
        {
            ShowShadowMask(false);
            expandedItem = null;
        }
    }

    private void ShowShadowMask(bool show)
    {
        if (show)
        {
            // A fade-out still running would deactivate the overlay when it ends.
            shadowMaskImage.DOKill();
            shadowMaskImage.gameObject.SetActive(true);
            // Later siblings draw on top in UI, so placing the mask second to last leaves only the
            // last sibling above it.
            shadowMaskImage.transform.SetSiblingIndex(shadowMaskImage.transform.parent.childCount - 2);
            shadowMaskImage.DOFade(0.25f, 0.2f);
        }
        else
        {
            // The overlay is deactivated only after the fade completes.
            shadowMaskImage.DOFade(0, 0.2f).OnComplete(()=> shadowMaskImage.gameObject.SetActive(false));
        }
    }
}
