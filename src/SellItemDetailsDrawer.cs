/*
 * Pop-up panels that list a parent sell entry's child entries as buttons. The abstract base fixes
 * the Show, Refresh and Hide contract and the isShowed flag that SellTab reads to decide whether
 * to hide or move an open pop-up. The concrete pop-up remembers the entry passed to Show, fills
 * one button per child with its stock amount, and reports clicks back to SellTab.SelectSubItem.
 * Show must run before Refresh or a button click, since both read the remembered entry.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public abstract class SellItemDetailsDrawer : MonoBehaviour
{
    public bool isShowed = false;

    public abstract void Show(SellItem item, int selectSubIndex = 0);
    public abstract void Refresh();
    public abstract void Hide();
}

/// <summary>
/// Expects at least as many buttons as any entry has children; each Show deactivates the buttons
/// past the child count.
/// </summary>
public class WTSellItemDetailsDrawer : SellItemDetailsDrawer
{
    public SellTab sellTab;

    [SerializeField]
    private Transform mTransorm;
    public Vector3 startScale;
    public RectTransform rect;
    public RectTransform arrowRect;
    public RectTransform itemSelectionOutline;
    public List<ItemDetailsButton> buttons;

    private SellItem cachedSellItem;

    [System.Serializable]
    public class ItemDetailsButton
    {
        public WoodType woodType;
        public GameObject gameObject;
        public UIAnimButton animButton;
        public TextMeshProUGUI countText;
        public Image itemIcon;
    }

    /// <summary>
    /// Rereads each child's amount into its button and punches only the buttons whose text changed,
    /// comparing the old and new strings rather than numbers.
    /// </summary>
    public override void Refresh()
    {
        string prevCount;

        for (int i = 0; i < cachedSellItem.childItems.Count; i++)
        {
            prevCount = buttons[i].countText.text;
            buttons[i].countText.text = cachedSellItem.childItems[i].itemStock.GetAmount(cachedSellItem.childItems[i].sellArgs).ToString();
            if (prevCount != buttons[i].countText.text)
            {
                // Completes any running punch first so the new punch starts from the resting
                // scale.
                buttons[i].animButton.rootRect.DOComplete();
                buttons[i].animButton.rootRect.DOPunchScale(buttons[i].animButton.rootRect.localScale * 0.1f, 0.3f, 10, 1f);
            }
        }
    }

    public override void Show(SellItem item, int selectSubIndex = 0)
    {
        // As last sibling the pop-up draws above the other children of its parent.
        mTransorm.SetAsLastSibling();
        cachedSellItem = item;

        // An open pop-up glides to the new entry with short tweens; a closed one is snapped into
        // place and then scaled in.
        if (isShowed)
        {
            Vector2 curPos = arrowRect.anchoredPosition;
            // The arrow's x is the parent drawer's offset from the pop-up, divided by the pop-up's
            // scale to land in its local units; e.g. pop-up x 100, drawer x 300 and startScale.x 2
            // give 100.
            curPos.x = (-rect.anchoredPosition.x + item.itemDrawer.rect.anchoredPosition.x) / startScale.x;
            arrowRect.DOAnchorPos(curPos, 0.15f).SetEase(Ease.OutFlash);

            curPos = rect.anchoredPosition;
            // The pop-up sits a fixed 175 units below the selected drawer.
            curPos.y = item.itemDrawer.rect.anchoredPosition.y - 175f;
            rect.DOAnchorPos(curPos, 0.2f).SetEase(Ease.OutFlash);
            // selectSubIndex must index an existing button; the outline jumps there without a
            // tween.
            itemSelectionOutline.anchoredPosition = buttons[selectSubIndex].animButton.rootRect.anchoredPosition;

            for (int i = 0; i < item.childItems.Count; i++)
            {
                Debug.Log("ChildItemStock is null = " + (item.childItems[i].itemStock == null));

                buttons[i].gameObject.SetActive(true);
                buttons[i].countText.text = item.childItems[i].itemStock.GetAmount(item.childItems[i].sellArgs).ToString();
                buttons[i].itemIcon.sprite = item.childItems[i].itemSprite;
                buttons[i].itemIcon.transform.DOComplete();
                buttons[i].itemIcon.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10, 1f).SetEase(Ease.InExpo);
            }

            for (int i = item.childItems.Count; i < buttons.Count; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
        else
        {
            rect.DOComplete();
            Vector2 curPos = arrowRect.anchoredPosition;
            curPos.x = (-rect.anchoredPosition.x + item.itemDrawer.rect.anchoredPosition.x) / startScale.x;
            arrowRect.anchoredPosition = curPos;
            rect.localScale = new Vector3(0, 0, 0);

            curPos = rect.anchoredPosition;
            curPos.y = item.itemDrawer.rect.anchoredPosition.y - 175f;
            rect.anchoredPosition = curPos;
            itemSelectionOutline.anchoredPosition = buttons[selectSubIndex].animButton.rootRect.anchoredPosition;

            // Starts at 95% of the resting scale and springs to it with an elastic ease.
            rect.localScale = startScale * 0.95f;
            rect.DOScale(startScale, 0.3f).SetEase(Ease.OutElastic).OnComplete(delegate { });

            for (int i = 0; i < item.childItems.Count; i++)
            {
                Debug.Log("ChildItemStock is null = " + (item.childItems[i].itemStock == null));

                buttons[i].gameObject.SetActive(true);
                buttons[i].countText.text = item.childItems[i].itemStock.GetAmount(item.childItems[i].sellArgs).ToString();
                buttons[i].itemIcon.sprite = item.childItems[i].itemSprite;
            }

            for (int i = item.childItems.Count; i < buttons.Count; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
        }

        isShowed = true;
    }

    /// <summary>
    /// Maps a button to a child by comparing the button's wood type with each child's sellArgs,
    /// which must hold a boxed WoodType or the unboxing cast throws. Only the first match counts,
    /// and a child with no stock leaves the selection unchanged.
    /// </summary>
    public void GetItemButtonClick(int buttonID)
    {
        for (int i = 0; i < cachedSellItem.childItems.Count; i++)
        {
            if ((WoodType)cachedSellItem.childItems[i].sellArgs == buttons[buttonID].woodType)
            {
                if (cachedSellItem.childItems[i].totalItemCount > 0)
                {
                    sellTab.SelectSubItem(cachedSellItem.childItems[i]);
                    itemSelectionOutline.anchoredPosition = buttons[buttonID].animButton.rootRect.anchoredPosition;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Hides by scaling to zero rather than deactivating, after completing running tweens so an
    /// in-progress Show cannot grow it back.
    /// </summary>
    public override void Hide()
    {
        isShowed = false;
        rect.DOComplete();
        rect.localScale = new Vector3(0, 0, 0);
    }
}

/// <summary>
/// Every member is empty and Show never sets isShowed, so callers that check the flag treat this
/// pop-up as closed.
/// </summary>
public class SimpleSIDetailsDrawer : SellItemDetailsDrawer
{
    public override void Refresh()
    {
      
    }

    public override void Show(SellItem item, int selectSubIndex = 0)
    {

    }

    public override void Hide()
    {

    }
}
