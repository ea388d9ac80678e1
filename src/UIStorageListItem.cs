/*
 * A storage list row that opens and closes on click and forwards stock, refresh, progress and
 * speed calls to its UIProcessDrawer. Expanding moves the pivot to the top edge, tweens the height
 * from the collapsed to the expanded value, draws the row last among its siblings and notifies the
 * storage tab. Shrinking reverses this and restores the original pivot and position when the tween
 * ends. Initialize must run first so the resting position is known. The Editor variants apply the
 * same end states instantly.
 */
using System;
using DG.Tweening;
using sunny.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIStorageListItem : MonoBehaviour
{
    public enum State
    {
        locked,
        normal,
        expanded
    }

    public State state;
    [HideInInspector]
    public StorageTab storageTab;
    public UIProcessDrawer drawer;
    public StorageListItemMiscellaneous miscellaneous;
    public int itemOrderID;
    public ProcessType processType;
    public Transform mainItemTransform;
    public RectTransform buttonBody;
    /// <summary>
    /// x is the collapsed height and y the expanded height; the expand and shrink tweens lerp
    /// between them.
    /// </summary>
    public Vector2 mMBodyHeight;

    /// <summary>
    /// Resting anchored position, captured by Initialize or ExpandEditor and restored on shrink.
    /// </summary>
    [SerializeField] private Vector2 startAnchoredPos;

    public void Initialize()
    {
        startAnchoredPos = buttonBody.anchoredPosition;
    }

    public void OnClick()
    {
        // Locked rows fall through, so a click on them does nothing.
        switch (this.state)
        {
            case State.normal:
                this.Expand();
                break;

            case State.expanded:
                this.Shrink();
                break;
        }
    }

    public virtual void InitializeStock(object[] _inputStocks, object[] _outputStocks)
    {
        this.drawer.Initialize(_inputStocks, _outputStocks);
    }

    public virtual void TickUpdate() {
        this.drawer.TickUpdate();
    }

    public virtual void Refresh()
    {
        this.drawer.Refresh();
    }

    public virtual void RefreshInput()
    {
        this.drawer.RefreshInput();
    }

    public virtual void RefreshOutput()
    {
        this.drawer.RefreshOutput();
    }

    public virtual void RefreshProgressBar(float value)
    {
        this.drawer.RefreshProgressBar(value);
    }

    public virtual void RefreshProgressBarInstant(float value)
    {
        this.drawer.RefreshProgressBarInstant(value);
    }

    public virtual void SetProductionSpeed(TimeSpan productionRate)
    {
        this.drawer.SetProductionSpeed(productionRate);
    }

    public virtual void OnGetSupplement() {
        this.drawer.OnGetSupplement();
    }

    public void Expand()
    {
        state = State.expanded;
        Debug.Log(buttonBody.anchoredPosition.y);
        // Moving the pivot from the centre to the top would drop the rect by half its height, so
        // the position is raised to keep the top edge still. Example: with a collapsed height of
        // 100 and a y scale of 1, the row is raised by 50.
        buttonBody.anchoredPosition = new Vector2(this.startAnchoredPos.x,
            this.startAnchoredPos.y + (mMBodyHeight.x * buttonBody.localScale.y) * 0.5f);
        buttonBody.pivot = new Vector2(0.5f, 1);

        // The tween drives a 0 to 1 factor rather than sizeDelta itself, so the width is reread
        // every frame. A collapse still running is dropped first.
        DOTween.Kill(this);
        DOTween.To(() => { return 0f; }, (x) => {
            this.buttonBody.sizeDelta = new Vector2(this.buttonBody.sizeDelta.x,
                Mathf.Lerp(mMBodyHeight.x, mMBodyHeight.y, x));
        }, 1, 0.15f).SetEase(Ease.OutExpo).SetTarget(this);

        // Drawn last, so the expanded row sits over its neighbours.
        mainItemTransform.SetSiblingIndex(mainItemTransform.parent.childCount - 1);
        storageTab.OnExpandItem(this);
    }

    public void Shrink()
    {
        state = State.normal;
        DOTween.Kill(this);
        // The tween always starts from 1, so a half-finished expand jumps to full height before it
        // collapses.
        DOTween.To(() => { return 1f; }, (x) => {
            this.buttonBody.sizeDelta = new Vector2(this.buttonBody.sizeDelta.x,
                Mathf.Lerp(mMBodyHeight.x, mMBodyHeight.y, x));
        }, 0, 0.15f).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() => {
            // The pivot and position are restored only after the collapse, so the top edge stays
            // put while the row animates.
            buttonBody.pivot = new Vector2(0.5f, 0.5f);
            buttonBody.anchoredPosition = new Vector2(this.startAnchoredPos.x,
                this.startAnchoredPos.y);
        });

        // Returns the row to its list slot, so itemOrderID must be its original sibling index.
        mainItemTransform.SetSiblingIndex(itemOrderID);
        storageTab.OnShrinkItem(this);
    }

    public void ExpandEditor()
    {
        startAnchoredPos = buttonBody.anchoredPosition;
        state = State.expanded;
        buttonBody.anchoredPosition = new Vector2(this.startAnchoredPos.x,
            this.startAnchoredPos.y + (mMBodyHeight.x * buttonBody.localScale.y) * 0.5f);
        buttonBody.pivot = new Vector2(0.5f, 1);
        buttonBody.sizeDelta = new Vector2(this.buttonBody.sizeDelta.x,
                Mathf.Lerp(mMBodyHeight.x, mMBodyHeight.y, 1));
    }

    public void ShrinkEditor()
    {
        state = State.normal;
        buttonBody.sizeDelta = new Vector2(this.buttonBody.sizeDelta.x,
                Mathf.Lerp(mMBodyHeight.x, mMBodyHeight.y, 0));
        buttonBody.pivot = new Vector2(0.5f, 0.5f);
        buttonBody.anchoredPosition = new Vector2(this.startAnchoredPos.x,
            this.startAnchoredPos.y);
    }
}
