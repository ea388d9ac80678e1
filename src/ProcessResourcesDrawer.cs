/*
 * Draws the resource slots of the current process request, each with icon, amount text and a
 * sliding badge for missing resources. Initialize fills slots from a DrawRequest and subscribes
 * each item's stock, whose changes return through OnStockValueChanged into Draw to refresh text,
 * fill state and badge. DrawResourcesLack shows, hides or punches badges against the process's
 * lack list, and Update tints filled amounts each frame. Active slots form a prefix, so several
 * loops stop at the first inactive group. AwakeInitialize must run before any badge animates,
 * since it records the badge's rest position.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Current versus target amount of one item type, as returned in lists by the current process's
/// GetResourcesLack.
/// </summary>
public class ResourceLackInfo
{
    public ItemType itemType;
    public int currentAmount;
    public int targetAmount;

    /// <summary>
    /// Met or exceeded counts as enough: 5 of 5 passes, 4 of 5 does not.
    /// </summary>
    public bool IsEnoughToStart
    {
        get { return currentAmount >= targetAmount; }
    }
}

public class ProcessResourcesDrawer : MonoBehaviour
{
    public DrawRequest currentDrawRequest;
    public List<ItemDrawGroup> drawGroups;
    public Gradient fullFilledGradient;
    public Color normalResourceValueColor;

    [System.Serializable]
    public class DrawRequest
    {
        public List<DrawItem> items;
    }

    [System.Serializable]
    public class DrawItem
    {
        public ItemType itemType;
        public Sprite itemSprite;
        public string value;
    }

    /// <summary>
    /// One on-screen slot; isFilled means stock sits at a non-zero capacity, and noResourcesIsShown
    /// tracks the badge's intended state, not whether its animation has finished.
    /// </summary>
    [System.Serializable]
    public class ItemDrawGroup {
        public bool isActive;
        public bool isFilled;
        public bool isEnoughResources;
        public bool noResourcesIsShown;
        public GameObject groupRoot;
        public RectTransform noResourcesGroup;
        public TextMeshProUGUI itemValue;
        public Image itemIcon;

        [HideInInspector]
        public ItemType itemType;

        /// <summary>
        /// Rest position captured by Initialize; ShowNoResources slides the badge back to this x.
        /// </summary>
        private Vector2 startNoResourcesAnchPos;

        public void Initialize() {
            startNoResourcesAnchPos = noResourcesGroup.anchoredPosition;
        }

        /// <summary>
        /// Slides the badge in from x = -1100 to its rest x while its first child grows from zero
        /// scale, starting 0.1 s after the slide.
        /// </summary>
        public void ShowNoResources(int count) {
            // A pending hide would deactivate the badge when its slide ends.
            noResourcesGroup.DOKill();
            noResourcesIsShown = true;
            noResourcesGroup.gameObject.SetActive(true);
            noResourcesGroup.anchoredPosition = new Vector2(-1100, startNoResourcesAnchPos.y);
            noResourcesGroup.GetComponentInChildren<TextMeshProUGUI>().text = count.ToString();
            noResourcesGroup.GetChild(0).localScale = new Vector3(0, 0, 0);


            noResourcesGroup.DOAnchorPosX(startNoResourcesAnchPos.x, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
            });
            noResourcesGroup.GetChild(0).DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f);
        }

        /// <summary>
        /// The flag clears at once, so callers treat the badge as hidden while it still slides out;
        /// only on completion is the child scale reset and the object deactivated.
        /// </summary>
        public void HideNoResources() {
            noResourcesIsShown = false;
            noResourcesGroup.gameObject.SetActive(true);
            noResourcesGroup.DOAnchorPosX(-1100, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
            {
                noResourcesGroup.GetChild(0).localScale = new Vector3(0, 0, 0);
                noResourcesGroup.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Completing any running child tween first keeps punches from stacking on a half-finished
        /// scale.
        /// </summary>
        public void PunchAnimation() {
            noResourcesGroup.GetChild(0).DOKill(true);
			noResourcesGroup.GetChild(0).DOPunchScale(Vector3.one * 0.2f, 0.3f, 8);
		}
    }

    /// <summary>
    /// Initialize activates slots in order, so the first inactive slot ends the loop.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < drawGroups.Count; i++)
        {
            if (!drawGroups[i].isActive)
            {
                break;
            }

            // Sampled from the storage tab's shared animation value, so every filled slot changes
            // color in step.
            var color = fullFilledGradient.Evaluate(GameCanvas.instance.tabsController.storageTab.fullFilledAnimTweenValue);
            if (drawGroups[i].isFilled)
            {
                drawGroups[i].itemValue.color = color;
            }
            else
            {
                drawGroups[i].itemValue.color = normalResourceValueColor;
            }
        }

        // Keypad 0 shows every badge with a count of 20 and Keypad 1 hides them all, inactive
        // slots included.
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            for (int i = 0; i < drawGroups.Count; i++)
            {
                drawGroups[i].ShowNoResources(20);
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            for (int i = 0; i < drawGroups.Count; i++)
            {
                drawGroups[i].HideNoResources();
            }
        }
    }

    /// <summary>
    /// Records each badge's rest position; without it ShowNoResources would slide badges to a zero
    /// x.
    /// </summary>
    public void AwakeInitialize()
    {
        for (int i = 0; i < drawGroups.Count; i++)
        {
            drawGroups[i].Initialize();
        }
    }

    /// <summary>
    /// Slots beyond r.items.Count are hidden and marked inactive, so an empty list hides them all.
    /// An item missing from the lack list counts as having enough.
    /// </summary>
    public void Initialize(DrawRequest r)
    {
        this.currentDrawRequest = r;

        List<ResourceLackInfo> resourcesLack = Game.instance.currentProcess.GetResourcesLack();
        ResourceLackInfo currentResourceLack = null;

        for (int i = 0; i < drawGroups.Count; i++)
        {
            if (i < r.items.Count)
            {
                drawGroups[i].groupRoot.SetActive(true);
                drawGroups[i].itemIcon.sprite = r.items[i].itemSprite;
                drawGroups[i].itemValue.text = r.items[i].value;
                drawGroups[i].itemType = r.items[i].itemType;
                drawGroups[i].isActive = true;
                var itemAmount = GameData.instance.GetItemStock(drawGroups[i].itemType).GetAmount();
                var capacity = GameData.instance.GetItemStock(drawGroups[i].itemType).GetCapacity();
                // Filled only at a non-zero capacity: 10 of 10 is filled, 0 of 0 is not.
                drawGroups[i].isFilled = capacity == itemAmount && itemAmount != 0;
                currentResourceLack = resourcesLack.Find(x => x.itemType == drawGroups[i].itemType);
                drawGroups[i].isEnoughResources = currentResourceLack == null ? true : currentResourceLack.IsEnoughToStart;

                // A badge left from a previous request slides out.
                if (drawGroups[i].noResourcesIsShown)
                {
                    drawGroups[i].HideNoResources();
                }

                // Each shown item's stock holds OnStockValueChanged once, however often this runs.
                GameData.instance.GetItemStock(r.items[i].itemType).RemoveListener(OnStockValueChanged);
                GameData.instance.GetItemStock(r.items[i].itemType).AddListener(OnStockValueChanged);
            }
            else
            {
                drawGroups[i].isActive = false;
                drawGroups[i].groupRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called when starting a process fails for lack of resources.
    /// </summary>
    public void OnStartProcessNoResources()
    {
        DrawResourcesLack();
    }

    /// <summary>
    /// Relies on currentDrawRequest from Initialize. A slot lacking items shows its badge with the
    /// target amount the first time and punches it on later calls, so repeated attempts still give
    /// feedback.
    /// </summary>
    public void DrawResourcesLack()
    {
        List<ResourceLackInfo> resourcesLack = Game.instance.currentProcess.GetResourcesLack();
        ResourceLackInfo currentResourceLack = null;

        for (int i = 0; i < drawGroups.Count; i++)
        {
            if (i < currentDrawRequest.items.Count)
            {
                currentResourceLack = resourcesLack.Find(x => x.itemType == drawGroups[i].itemType);
                drawGroups[i].isEnoughResources = currentResourceLack == null ? true : currentResourceLack.IsEnoughToStart;
                if (drawGroups[i].isEnoughResources)
                {
                    if (drawGroups[i].noResourcesIsShown)
                    {
                        drawGroups[i].HideNoResources();
                    }
                }
                else
                {
                    if (!drawGroups[i].noResourcesIsShown)
                    {
                        drawGroups[i].ShowNoResources(currentResourceLack.targetAmount);
                    }
                    else
                    {
                        drawGroups[i].PunchAnimation();
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Subscribed per stock by Initialize; the new count becomes the displayed text.
    /// </summary>
    public void OnStockValueChanged(StockChangedEvent e)
    {
        Draw(e.itemType, e.newCount.ToString());
    }

    /// <summary>
    /// Badges are only hidden here once the item has enough, never shown; showing is left to
    /// DrawResourcesLack.
    /// </summary>
    public void Draw(ItemType itemType, string value)
    {
        List<ResourceLackInfo> resourcesLack = Game.instance.currentProcess.GetResourcesLack();
        ResourceLackInfo currentResourceLack = null;

        for (int i = 0; i < drawGroups.Count; i++)
        {
            if (!drawGroups[i].isActive)
            {
                break;
            }

            if (drawGroups[i].itemType == itemType)
            {
                currentResourceLack = resourcesLack.Find(x => x.itemType == drawGroups[i].itemType);
                drawGroups[i].isFilled = GameData.instance.GetItemStock(itemType).GetCapacity() == GameData.instance.GetItemStock(itemType).GetAmount() && GameData.instance.GetItemStock(itemType).GetAmount() != 0;
                drawGroups[i].isEnoughResources = currentResourceLack == null ? true : currentResourceLack.IsEnoughToStart;

                if (drawGroups[i].itemValue.text != value)
                {
                    // Finishing the previous punch returns the scale to its base first, so the 10%
                    // punch is computed from that base and the text does not creep larger over
                    // repeated changes.
                    drawGroups[i].itemValue.transform.DOComplete();
                    drawGroups[i].itemValue.transform.DOPunchScale(drawGroups[i].itemValue.transform.localScale * 0.1f, 0.3f, 10);
                }

                if (drawGroups[i].isEnoughResources && drawGroups[i].noResourcesIsShown)
                {
                    drawGroups[i].HideNoResources();
                }

                // Assigned after the comparison above so that comparison sees the old text.
                drawGroups[i].itemValue.text = value;
            }
        }
    }

    /// <summary>
    /// Lists pair by index with slots: entry i goes to slot i only if the slot already has that
    /// type. The badge appears in place without the slide, and noResourcesIsShown is left
    /// unchanged.
    /// </summary>
    public void DrawNoResources(List<ItemType> itemTypes, List<int> neededResources)
    {
        for (int i = 0; i < itemTypes.Count; i++)
        {
            if (drawGroups[i].itemType == itemTypes[i])
            {
                drawGroups[i].noResourcesGroup.gameObject.SetActive(true);
                drawGroups[i].noResourcesGroup.GetComponentInChildren<TextMeshProUGUI>().text = neededResources[i].ToString();
                drawGroups[i].noResourcesGroup.GetChild(0).DOScale(1, 0.3f).SetEase(Ease.OutBack);
            }
        }
    }
}
