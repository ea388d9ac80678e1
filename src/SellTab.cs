/*
 * Sell screen tab: keeps the sellable entries, draws those in stock as a grid of pooled drawers,
 * and drives a sell panel with count, price and a sell button. Initialize resolves stocks from
 * GameData and subscribes to stock changes, after which each change reruns Refresh then Draw; Draw
 * consumes the drawnItems that Refresh builds. Selection lives in currentSellItem and
 * currentSellParentItem: entries with details set the parent and open its pop-up, whose buttons
 * call back into SelectSubItem. Update polls the add and remove buttons to scale the count while
 * held, and Show and Hide slide the tab and optionally the camera viewport.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class SellTab : SerializedMonoBehaviour, IUITab
{
    /// <summary>
    /// Every sellable entry, drawn or not; GetItem searches it by type and the first match wins.
    /// </summary>
    public List<SellItem> items;

    [FoldoutGroup("Items")]
    public List<SellItem> drawnItems;
    [FoldoutGroup("Items")]
    public List<SellItemDrawer> cachedItemDrawers;
    [FoldoutGroup("ItemParameters")]
    public SellItemDrawer itemDrawerPrefab;
    [FoldoutGroup("ItemParameters")]
    public Transform contentRoot;
    [Header("Controlls")]
    [FoldoutGroup("ItemParameters")]
    public UIAnimButton addItemButton;
    [FoldoutGroup("ItemParameters")]
    public UIAnimButton removeItemButton;

    [Header("ItemsList")]
    public int rowSize = 4;
    [FoldoutGroup("ItemParameters")]
	public float scrollStartDelay = 0.5f;
    [FoldoutGroup("ItemParameters")]
    public float totalWrapTime = 3f;

    [FoldoutGroup("SwitchParameters")]
    private float swtichSpeed = 0.5f;

    private float pressStartTime;
    [FoldoutGroup("ItemParameters")]
    public float startWrapSpeed = 0.0f;
    [FoldoutGroup("ItemParameters")]
    public float currentPercent = 0.0f;
    [FoldoutGroup("ItemParameters")]
    public float startPressPercent = 0.0f;
    [FoldoutGroup("ItemParameters")]
    public bool isHoldingCountButton = false;
    [FoldoutGroup("ItemParameters")]
    public bool hasStartedWrap = false;
    [FoldoutGroup("ItemParameters")]
    public int holdButtonSign = 0;
    [FoldoutGroup("ItemParameters")]
    public AnimationCurve growthCurve;

    [FoldoutGroup("UIParameters")]
    public Vector2 baseOffset;
    [FoldoutGroup("UIParameters")]
    public Vector2 itemsOffset;
    [FoldoutGroup("UIParameters")]
    public Vector3 itemSize;
    [FoldoutGroup("UIParameters")]
    public RectTransform itemSelection;

    [Header("Selling")]
    public TextMeshProUGUI totalPriceText;
    public Transform totalPriceTextT;
    public TextMeshProUGUI itemCountText;
    public Transform itemCountTextT;
    public Image itemIcon;
    public Sprite defaultIconSprite;
    public RectTransform coinsEffectSpawn;
    /// <summary>
    /// Entry the sell panel sells from; null when nothing sellable is selected.
    /// </summary>
    public SellItem currentSellItem;
    /// <summary>
    /// Entry with a details pop-up that owns currentSellItem, or null for entries without one.
    /// </summary>
    public SellItem currentSellParentItem;
    /// <summary>
    /// The count methods keep it between 1 and the item's stock, and currentSellPrice is this count
    /// times the unit price.
    /// </summary>
    public int currentSellCount;
    public int currentSellPrice;


    // UI Tab stuff
    [Header("UITab")]
	public int tabID;
	public bool needsCameraViewport;
	public RectTransform rootRect;
	public Vector2 tabsHiddenOffsetMin;
	public Vector2 tabsShownOffsetMin;
	public Vector2 tabsHiddenOffsetMax;
	public Vector2 tabsShownOffsetMax;
	public GameObject activationObject;
	public Tween tween;
    private Camera cachedCamera;

	/// <summary>
	/// Resolves stocks and subscribes to stock changes; each call adds another subscription, so it
	/// belongs before any other use and only once.
	/// </summary>
	public void Initialize()
	{
        for (int i = 0; i < items.Count; i++)
        {
            items[i].itemStock = GameData.instance.GetItemStock(items[i].itemType);

            // Child stocks are resolved only for entries that show details, matching Refresh,
            // which reads them only then.
            if (items[i].needsDrawDetails)
            {
                for (int j = 0; j < items[i].childItems.Count; j++)
                {
                    items[i].childItems[j].itemStock = GameData.instance.GetItemStock(items[i].childItems[j].itemType);
                }
            }
        }

        GameData.instance.OnAnyStockChanged += OnStockChanged;

        Refresh();
        Draw();
    }

    /// <summary>
    /// Polls button states each frame: a press on add or remove with an item selected starts a
    /// hold, recording the time, direction and the count as a fraction of stock, e.g. 5 of 20 gives
    /// 0.25.
    /// </summary>
    private void Update()
    {
        if (!isHoldingCountButton)
        {
            if (addItemButton.state == UIButtonState.pressed && currentSellItem != null)
            {
                hasStartedWrap = false;
                pressStartTime = Time.time;
                isHoldingCountButton = true;
                holdButtonSign = 1;

                currentPercent = (float)currentSellCount / (float)currentSellItem.totalItemCount;
                startPressPercent = currentPercent;
            }
            else if (removeItemButton.state == UIButtonState.pressed && currentSellItem != null)
            {
                hasStartedWrap = false;
                pressStartTime = Time.time;
                isHoldingCountButton = true;
                holdButtonSign = -1;

				currentPercent = (float)currentSellCount / (float)currentSellItem.totalItemCount;
				startPressPercent = currentPercent;
			}
        }
        
        // Leaving the pressed state, to none or hovered, ends the hold at once; otherwise stepping
        // begins only after scrollStartDelay.
        if (isHoldingCountButton)
        {
            if (holdButtonSign == 1)
            {
                if (addItemButton.state == UIButtonState.none || addItemButton.state == UIButtonState.hovered)
                {
                    isHoldingCountButton = false;
                    hasStartedWrap = false;
                    return;
                }
            }
            else
            {
                if (removeItemButton.state == UIButtonState.none || removeItemButton.state == UIButtonState.hovered)
                {
                    isHoldingCountButton = false;
                    hasStartedWrap = false;
                    return;
                }
            }

            if (Time.time > pressStartTime + scrollStartDelay && currentSellItem != null)
            {
                ProcessCountButtonHold();
            }
        }
    }

    /// <summary>
    /// Any stock change rebuilds the list and redraws, which also refreshes the selected parent's
    /// pop-up.
    /// </summary>
    public void OnStockChanged(StockChangedEvent e)
    {
        Refresh();
        Draw();
    }

    /// <summary>
    /// Rereads counts, parents with null arguments and children with their own sellArgs. Only
    /// parents whose own count is above zero are drawn, whatever their children hold.
    /// </summary>
    public void Refresh()
    {
        drawnItems = new List<SellItem>();

        for (int i = 0; i < items.Count; i++)
        {
            items[i].totalItemCount = items[i].itemStock.GetAmount(null);

            if (items[i].needsDrawDetails)
            {
                for (int j = 0; j < items[i].childItems.Count; j++)
                {
                    items[i].childItems[j].totalItemCount = items[i].childItems[j].itemStock.GetAmount(items[i].childItems[j].sellArgs);
                }
            }

            if (items[i].totalItemCount > 0)
            {
                drawnItems.Add(items[i]);
            }
        }

        // OrderByDescending is stable, so entries with equal counts keep their order from items.
        drawnItems = drawnItems.OrderByDescending(x => x.totalItemCount).ToList();
    }

    /// <summary>
    /// Walks max(pool size, drawn count) slots: slot i shows drawnItems[i] on pooled drawer i or a
    /// new one, and links the entry to its drawer so selection and pop-ups can find its position.
    /// E.g. 3 pooled and 5 drawn creates 2; 5 pooled and 3 drawn hides the last 2.
    /// </summary>
    public void Draw()
    {
        SellItemDrawer drawer;
        int cachedCount = cachedItemDrawers.Count;
        int targetCount = (cachedItemDrawers.Count < drawnItems.Count ? drawnItems.Count : cachedItemDrawers.Count);

        for (int i = 0; i < targetCount; i++)
        {
            if (i < drawnItems.Count)
            {
                if (i < cachedCount)
                {
                    drawer = cachedItemDrawers[i];
                }
                else
                {
                    // A new drawer is appended, so its index equals i at this point.
                    cachedItemDrawers.Add(Instantiate(itemDrawerPrefab));
                    cachedItemDrawers[i].transform.SetParent(contentRoot);
                    cachedItemDrawers[i].transform.localScale = itemSize;
                    cachedItemDrawers[i].sellTab = this;
                    drawer = cachedItemDrawers[cachedItemDrawers.Count - 1];
                }

                drawer.gameObject.SetActive(true);
                drawer.itemType = drawnItems[i].itemType;
                SetItemDrawerPosition(ref drawer.rect, i);
                drawer.Refresh(drawnItems[i].totalItemCount, drawnItems[i].itemSprite);
                // Entries not drawn in this pass keep their old itemDrawer reference.
                drawnItems[i].itemDrawer = drawer;
            }
        }

        for (int i = 0; i < cachedItemDrawers.Count; i++)
        {
            if (i >= drawnItems.Count)
            {
                cachedItemDrawers[i].gameObject.SetActive(false);
            }
        }

        // The selected parent's pop-up is refreshed whether it is shown or not.
        if (currentSellParentItem != null && currentSellParentItem.needsDrawDetails)
        {
            currentSellParentItem.detailsDrawer.Refresh();
        }
    }

    // This method works only with UI and only for current SellTab layout
    public void SetItemDrawerPosition(ref RectTransform rect, int id)
    {
        // With rowSize 4, id 6 gives col 1 and row 2, so x = baseOffset.x + 2 × itemsOffset.x and
        // y = baseOffset.y + 1 × itemsOffset.y.
        int col = id / rowSize;
        int row = id % rowSize;

        rect.anchoredPosition = new Vector2(baseOffset.x + itemsOffset.x * row, baseOffset.y + itemsOffset.y * col);
    }

    /// <summary>
    /// Resets the sell panel to zeros, the default icon and a fixed tint; SelectItemToSell restores
    /// a white tint.
    /// </summary>
    public void RefreshClear()
    {
        totalPriceText.text = "0";
        itemCountText.text = "0x";
        itemIcon.sprite = defaultIconSprite;
        itemIcon.color = new Color(0.9150943f, 0.09064613f, 0.09064613f);
    }

    /// <summary>
    /// Credits currentSellPrice in coins, takes currentSellCount from stock with stockPickArgs,
    /// then rereads the remaining amount with sellArgs.
    /// </summary>
    public void SellItemButtonPressed()
    {
        if (currentSellItem != null)
        {
            FXManager.instance.AddValuesWithAnimation(ValuesType.COINS, currentSellPrice, coinsEffectSpawn.position, 1f);
            currentSellItem.itemStock.Pick(currentSellCount, currentSellItem.stockPickArgs);
            currentSellItem.totalItemCount = currentSellItem.itemStock.GetAmount(currentSellItem.sellArgs);

            // Sold out: with a parent, the parent's cached count decides between clearing the
            // selection and reselecting the parent, which picks its first child still in stock.
            if (currentSellItem.totalItemCount <= 0)
            {
                if (currentSellParentItem != null)
                {
                    if (currentSellParentItem.totalItemCount <= 0)
                    {
                        currentSellItem = null;

                        if (currentSellParentItem.detailsDrawer.isShowed)
                            currentSellParentItem.detailsDrawer.Hide();

                        RefreshClear();
                    }
                    else
                    {
                        // Passing false skips the toggle-close check, so the pop-up stays open.
                        SelectItem(currentSellParentItem.itemType, false);
                    }
                }
                else
                {
                    currentSellItem = null;
                    RefreshClear();
                }
            }
            else
            {
                // With stock left, the count is kept if it does not exceed the remainder;
                // otherwise reselecting resets it to half the remainder.
                if (currentSellCount <= currentSellItem.totalItemCount)
                {
                    UpdateSellSection();
                }
                else
                {
                    SelectItemToSell(currentSellItem);
                }
            }

            UpdateItemSelection();
        }
    }

    /// <summary>
    /// Defaults the count to half the stock, at least 1: 7 gives 3, and 1 gives 0, clamped up to 1.
    /// </summary>
    private void SelectItemToSell(SellItem item)
    {
        currentSellItem = item;
        // Undoes the tint set by RefreshClear.
        itemIcon.color = new Vector4(1, 1, 1, 1);
        itemIcon.sprite = item.itemSprite;
        currentSellCount = Mathf.Clamp(item.totalItemCount / 2, 1, int.MaxValue);
        currentSellPrice = currentSellCount * item.price;

        UpdateItemSelection();
        UpdateSellSection();
    }

    /// <summary>
    /// Puts the highlight on the selected entry's drawer, falling back to the parent's drawer for a
    /// child without one. With no sell item it stays on the parent, or hides when there is no
    /// parent.
    /// </summary>
    private void UpdateItemSelection()
    {
        if (currentSellItem == null)
        {
            if (currentSellParentItem != null)
            {
                itemSelection.gameObject.SetActive(true);
                itemSelection.anchoredPosition = currentSellParentItem.itemDrawer.rect.anchoredPosition;
            }
            else
            {
                itemSelection.gameObject.SetActive(false);
            }
        }
        else
        {
            itemSelection.gameObject.SetActive(true);

            if (currentSellItem.itemDrawer != null)
                itemSelection.anchoredPosition = currentSellItem.itemDrawer.rect.anchoredPosition;
            else if (currentSellParentItem.itemDrawer != null)
                itemSelection.anchoredPosition = currentSellParentItem.itemDrawer.rect.anchoredPosition;
        }
    }

    private void UpdateSellSection()
    {
        itemCountText.text = currentSellCount.ToString() + "x";
        totalPriceText.text = currentSellPrice.ToString();
    }

    /// <summary>
    /// Ignores children with no stock, so clicking an empty button changes nothing.
    /// </summary>
    public void SelectSubItem(SellItem item)
    {
        if (item.totalItemCount > 0)
        {
            currentSellItem = item;
            SelectItemToSell(item);
        }
    }

    /// <summary>
    /// itemType must be present in items. A user tap on the parent whose pop-up is open closes the
    /// pop-up and keeps the selection.
    /// </summary>
    public void SelectItem(ItemType itemType, bool isUserGenerated = true)
    {
        SellItem prevItem = currentSellParentItem;
        SellItem item = GetItem(itemType);
        
        if (isUserGenerated && currentSellParentItem != null && currentSellParentItem == item && currentSellParentItem.detailsDrawer.isShowed)
        {
            currentSellParentItem.detailsDrawer.Hide();
            return;
        }

        // A pop-up shared with the new item stays open and glides to it in Show.
        if (prevItem != null && prevItem.needsDrawDetails && prevItem.detailsDrawer != item.detailsDrawer)
        {
            prevItem.detailsDrawer.Hide();
        }

        // Opening a parent clears the sell item, then selects its first child with stock; if none
        // has stock, nothing is selected and the pop-up outlines button 0.
        if (item.needsDrawDetails)
        {
            currentSellParentItem = item;
            currentSellItem = null;
            int subSelectionID = 0;

            for (int i = 0; i < item.childItems.Count; i++)
            {
                if (item.childItems[i].totalItemCount > 0)
                {
                    subSelectionID = i;
                    SelectSubItem(item.childItems[i]);
                    break;
                }
            }

            item.detailsDrawer.Show(item, subSelectionID);
            UpdateItemSelection();
            UpdateSellSection();
        }
        else if (currentSellItem != item)
        {
            // A plain entry closes any open pop-up and drops the parent.
            if (currentSellParentItem != null && currentSellParentItem.detailsDrawer.isShowed)
            {
                currentSellParentItem.detailsDrawer.Hide();
            }

            currentSellParentItem = null;
            SelectItemToSell(item);
        }
    }

    /// <summary>
    /// Steps the count up by one within 1 and the stock; the text is rewritten only on change, but
    /// the punch plays even at a limit, e.g. at 5 of 5.
    /// </summary>
    public void AddCount()
    {
        if (currentSellItem != null)
        {
            int prevCurrentCount = currentSellCount;
            currentSellCount = Mathf.Clamp(currentSellCount + 1, 1, currentSellItem.totalItemCount);
            currentSellPrice = currentSellCount * currentSellItem.price;

            if (prevCurrentCount != currentSellCount)
            {
                itemCountText.text = currentSellCount.ToString() + "x";
                totalPriceText.text = currentSellPrice.ToString();
            }

            itemCountTextT.DOComplete();
            itemCountTextT.DOPunchScale(itemCountTextT.localScale * 0.15f, 0.3f, 10);
        }
    }

    /// <summary>
    /// Mirror of AddCount, stepping down to a floor of 1.
    /// </summary>
    public void RemoveCount()
    {
        if (currentSellItem != null)
        {
            int prevCurrentCount = currentSellCount;
            currentSellCount = Mathf.Clamp(currentSellCount - 1, 1, currentSellItem.totalItemCount);
            currentSellPrice = currentSellCount * currentSellItem.price;

            if (prevCurrentCount != currentSellCount)
            {
                itemCountText.text = currentSellCount.ToString() + "x";
                totalPriceText.text = currentSellPrice.ToString();
            }

            itemCountTextT.DOComplete();
            itemCountTextT.DOPunchScale(itemCountTextT.localScale * 0.15f, 0.3f, 10);
        }
    }

    /// <summary>
    /// Jumps to the whole stock; the punch plays even if the count was already there.
    /// </summary>
    public void ToMaxCount()
    {
        if (currentSellItem != null)
        {
            int prevCurrentCount = currentSellCount;
            currentSellCount = currentSellItem.totalItemCount;
            currentSellPrice = currentSellCount * currentSellItem.price;

            if (prevCurrentCount != currentSellCount)
            {
                itemCountText.text = currentSellCount.ToString() + "x";
                totalPriceText.text = currentSellPrice.ToString();
            }

            itemCountTextT.DOComplete();
            itemCountTextT.DOPunchScale(itemCountTextT.localScale * 0.15f, 0.3f, 10);
        }
    }

    /// <summary>
    /// Jumps to a single item.
    /// </summary>
    public void ToMinCount()
    {
        if (currentSellItem != null)
        {
            int prevCurrentCount = currentSellCount;
            currentSellCount = 1;
            currentSellPrice = currentSellCount * currentSellItem.price;

            if (prevCurrentCount != currentSellCount)
            {
                itemCountText.text = currentSellCount.ToString() + "x";
                totalPriceText.text = currentSellPrice.ToString();
            }

            itemCountTextT.DOComplete();
            itemCountTextT.DOPunchScale(itemCountTextT.localScale * 0.15f, 0.3f, 10);
        }
    }

    private void OnAddItemPressed(PointerEventData e)
    {
        pressStartTime = Time.time;
        isHoldingCountButton = true;
        holdButtonSign = 1;

        currentPercent = (float)currentSellCount / (float)currentSellItem.totalItemCount;
        startPressPercent = currentPercent;
    }

    private void OnAddItemReleased(PointerEventData e)
    {
        isHoldingCountButton = false;
    }

    private void OnRemoveItemPressed(PointerEventData e)
    {
        pressStartTime = Time.time;
        isHoldingCountButton = true;
        holdButtonSign = -1;

        currentPercent = (float)currentSellCount / (float)currentSellItem.totalItemCount;
        startPressPercent = currentPercent;
    }

    private void OnRemoveItemReleased(PointerEventData e)
    {
        isHoldingCountButton = false;
    }

    /// <summary>
    /// Moves the count as a fraction of stock, one step per call, i.e. per frame. The first step is
    /// totalWrapTime divided by the stock and each step is 5% larger: with 3 and 30 items from 0.5
    /// the fraction goes 0.6, then 0.705, giving counts 18 and 21.
    /// </summary>
    private void ProcessCountButtonHold()
    {
        if (!hasStartedWrap)
        {
            startWrapSpeed = totalWrapTime / currentSellItem.totalItemCount;
            hasStartedWrap = true;
        }

        int prevCurrentCount = currentSellCount;

        // At an end the count is pinned to the stock or to 1 and the hold flag cleared; if the
        // button is still pressed, Update starts a new hold that waits scrollStartDelay again.
        if (currentPercent >= 1f && holdButtonSign == 1)
        {
            currentSellCount = currentSellItem.totalItemCount;
            isHoldingCountButton = false;
        }
        else if (currentPercent <= 0f && holdButtonSign == -1)
        {
            currentSellCount = 1;
            isHoldingCountButton = false;
        }
        else
        {
            if (holdButtonSign == 1) // Adding items
            {
                currentPercent = Mathf.Clamp01(currentPercent + startWrapSpeed);
                // Rounded and clamped, so the count never drops below 1 even as the fraction nears
                // 0.
                currentSellCount = Mathf.Clamp(Mathf.RoundToInt(currentSellItem.totalItemCount * currentPercent), 1, currentSellItem.totalItemCount);
                currentSellPrice = currentSellCount * currentSellItem.price;
                startWrapSpeed *= 1.05f;
            }
            else // Removing items
            {
                currentPercent = Mathf.Clamp01(currentPercent - startWrapSpeed);
                currentSellCount = Mathf.Clamp(Mathf.RoundToInt(currentSellItem.totalItemCount * currentPercent), 1, currentSellItem.totalItemCount);
                currentSellPrice = currentSellCount * currentSellItem.price;
                startWrapSpeed *= 1.05f;
            }
        }

        if (prevCurrentCount != currentSellCount)
        {
            itemCountTextT.DOComplete();
            itemCountText.text = currentSellCount.ToString() + "x";
            itemCountTextT.DOPunchScale(itemCountTextT.localScale * 0.15f, 0.3f, 10);
            totalPriceText.text = currentSellPrice.ToString();
        }
    }

    /// <summary>
    /// Linear search returning the first entry of that type, or null.
    /// </summary>
    public SellItem GetItem(ItemType itemType)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].itemType == itemType)
            {
                return items[i];
            }
        }

        return null;
    }

    public int GetID()
    {
        return tabID;
    }

    /// <summary>
    /// Tweens x from 0 to 1 over swtichSpeed seconds: offsets move from the Hidden offset fields to
    /// the Shown ones with x components multiplied by direction, and the camera viewport slides
    /// from 0 to direction. The activation object turns off only when the tween completes.
    /// </summary>
    public virtual void Hide(int direction)
	{
        // The camera is fetched on each call and shared with Show through cachedCamera.
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;

		tween = DOTween.To(() => { return 0f; }, (x) =>
		{
			rootRect.offsetMin = Vector3.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y),
											  new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
			rootRect.offsetMax = Vector3.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y),
											  new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);

            if (needsCameraViewport)
                cachedCamera.rect = new Rect(direction * x, 0f, 1f, 1f);
		}, 1f, swtichSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() => {
			activationObject.SetActive(false);
		});
	}

	/// <summary>
	/// Runs the same tween backwards, x from 1 to 0, so the viewport slides from direction to 0;
	/// the object is activated first so it is visible while moving.
	/// </summary>
	public virtual void Show(int direction, IUITab prevTab)
	{
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;

        if (needsCameraViewport)
            cachedCamera.enabled = true;

        activationObject.SetActive(true);

        DOTween.To(() => { return 1f; }, (x) =>
		{
			rootRect.offsetMin = Vector3.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y), 
											  new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
			rootRect.offsetMax = Vector3.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y), 
											  new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);

            if (needsCameraViewport)
                cachedCamera.rect = new Rect(Mathf.Lerp(direction, 0f, 1f - x), 0f, 1f, 1f);
		}, 0f, swtichSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() => {
            // After the slide the camera stays enabled only if this tab uses the viewport.
            cachedCamera.enabled = needsCameraViewport;
        });

		// The previous tab gets the opposite direction, so its viewport slides from 0 to
		// -direction, moving the same way as this tab's.
		prevTab.Hide(-direction);
	}
}
