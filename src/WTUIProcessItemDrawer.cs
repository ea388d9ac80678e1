/*
 * Shows one wood-typed stock: its total amount, its capacity and five per-type counts. Initialize
 * picks the stock's concrete type from the name of its generic argument and keeps it as
 * cachedStock. Refresh rewrites the texts and turns on a pulsing full-state animation when the
 * total equals the capacity. TickUpdate drives that pulse from a value held by the storage tab.
 * OnGetSupplement plays a punch on the total text.
 */
using System;
using DG.Tweening;
using sunny.Utilities;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class WTUIProcessItemDrawer : UIProcessItemDrawer
{
    public WoodTypedStock<WoodTypedItem> cachedStock;
    public IItemStock stock;

    [Header("Visuals")]
    public TextMeshProUGUI totalCountText;
    public TextMeshProUGUI totalCapacityText;
    public TextMeshProUGUI[] typedItemsCountText;

    public Gradient fullFilledAnimGradient;
    public Color filledProgressBarColor;
    public Color normalProgressBarColor;

    public Transform capacityCountGroupT;
    public Image capacityCountSeparatorText;

    public bool isFull;

    private Vector3 startGroupSize = new Vector3(1, 1, 1);
    private Vector3 endGroupSize = new Vector3(1.04f, 1.04f, 1.04f);

    public override void Initialize(object _stock)
    {
        // Type.ToString gives the full type name, so these matches only hold for types outside any
        // namespace. Any other name leaves cachedStock null.
        string t = _stock.GetType().GetGenericArguments()[0].ToString();
        Debug.Log("Generic Type Name " + t);

        WoodTypedStock<WoodTypedItem> _cachedStock = null;

        if(t == "BranchedLogItem")
        {
            WoodTypedStock<BranchedLogItem> _castedStock = ((WoodTypedStock<BranchedLogItem>)_stock);
            _cachedStock = (WoodTypedStock<WoodTypedItem>)_castedStock;
        }
        else if (t == "LogItem")
        {
            WoodTypedStock<LogItem> _castedStock = ((WoodTypedStock<LogItem>)_stock);
            _cachedStock = (WoodTypedStock<WoodTypedItem>)_castedStock;
        }
        else if (t == "BranchItem")
        {
            WoodTypedStock<BranchItem> _castedStock = ((WoodTypedStock<BranchItem>)_stock);
            _cachedStock = (WoodTypedStock<WoodTypedItem>)_castedStock;
        }

        cachedStock = _cachedStock;
    }

    void StopFullFilledAnimation()
    {
        isFull = false;
        FullFillAnimationStep(0);
    }

    void FullFillAnimationStep(float v)
    {
        // v runs from 0 to 1. It scales the group from 1 to 1.04 and picks one gradient colour for
        // all three count texts.
        this.capacityCountGroupT.localScale = Vector3.Lerp(startGroupSize, endGroupSize, v);

        this.totalCountText.color = this.fullFilledAnimGradient.Evaluate(v);
        this.totalCapacityText.color = this.totalCountText.color;
        this.capacityCountSeparatorText.color = this.totalCountText.color;
    }

    void StartFullFilledAnimation()
    {
        // Only sets the flag; TickUpdate draws each frame of the pulse.
        isFull = true;
    }

    public override void TickUpdate()
    {
        if (isFull)
        {
            // Every full drawer reads the same storage-tab value, so all of them pulse in step.
            FullFillAnimationStep(GameCanvas.instance.tabsController.storageTab.fullFilledAnimTweenValue);
        }
    }

    public override void Refresh()
    {
        this.totalCountText.text = this.cachedStock.GetAmount(WoodType.ALL).ToString();
        this.totalCapacityText.text = this.cachedStock.GetCapacity().ToString();

        // The texts are compared as strings, which matches when the two numbers print the same.
        // For example, 20 of 20 starts the pulse.
        if(this.totalCountText.text == this.totalCapacityText.text)
        {
            StartFullFilledAnimation();
        }
        else
        {
            // Step 0 returns the group to scale 1 and the texts to the gradient's starting colour.
            StopFullFilledAnimation();
        }

        // typedItemsCountText needs at least five entries. Entry i shows the WoodType value i + 3,
        // so index 0 reads (WoodType)3.
        for (int i = 0; i < 5; i++)
        {
            this.typedItemsCountText[i].text = cachedStock.Get((WoodType)(i + 3)).amount.ToString();
        }
    }

    public override void OnGetSupplement()
    {
        // Completing the previous punch first returns the text to its resting scale. The new punch
        // strength, 10% of the current scale, is then based on that scale and not on a mid-punch
        // one.
        this.totalCountText.DOComplete();
        this.totalCountText.transform.DOPunchScale(this.totalCountText.transform.localScale*0.1f, 0.3f, 10, 1);
    }
}
