/*
 * Drives the crafting tab: a grid of recipe slots and a crafting panel for the selected recipe.
 * Initialize pairs recipes with grid drawers by index, caches each item stock and resolves level
 * locks, and the locks are resolved again whenever the experience level changes. Selecting an
 * unlocked recipe resets the batch multiplier, which AddItem then raises or lowers. DrawCrafting
 * shows the component amounts needed, and CraftButtonClick picks them from stock, puts the product
 * and flies a copy of the panel to the recipe's slot. The tab also slides its rect, and optionally
 * a camera viewport, in and out with DOTween.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftTab : SerializedMonoBehaviour, IUITab
{
    public List<CraftableItem> items;
    public CraftableItem currentItem;
    public CraftComponentDrawer[] componentDrawers;
    public CraftableItemDrawer craftItemDrawer;
    public RectTransform selectionRect;
    public Canvas canvas;
    public Transform canvasT;
    [Header("Effects")]
    public AnimationCurve craftedItemScaleCurve;
    public Transform gridRoot;
    public CraftableItemDrawer craftableItemDrawerPrefab;
    public List<CraftableItemDrawer> itemDrawers;
    private Vector3 startCraftItemPosition;
    /// <summary>
    /// Copies of the crafting panel still flying to a slot; several can be in flight at once, and
    /// each removes itself when its animation ends.
    /// </summary>
    public List<Transform> craftItemDrawerCopy;

    /// <summary>
    /// Number of batches the next craft makes. Every component need and the output count are
    /// multiplied by it, and it never drops below 1.
    /// </summary>
    private int productionCountMultiplier = 1;

    public void Initialize()
    {
        // Lock states are resolved again on each level change, whether or not the tab is open.
        SkillManager.OnExpLevelChanged += OnExpLevelCompleted;

        craftItemDrawerCopy = new List<Transform>();

        productionCountMultiplier = 1;
        // Recipes and grid drawers are paired by index; a drawer with no recipe at its index is
        // hidden.
        for (int i = 0; i < itemDrawers.Count; i++)
        {
            if (i < items.Count)
            {
                items[i].cachedStock = GameData.instance.GetItemStock(items[i].itemType);
                items[i].itemDrawer = itemDrawers[i];
                items[i].itemDrawer.Initialize(this, items[i]);

                // Only none and locked_level are re-evaluated, so a recipe marked locked or
                // already unlocked keeps its state. For example, requiredLevel 5 at level 4 gives
                // locked_level, and at level 5 gives unlocked.
                if (items[i].state == CraftableItemState.none || items[i].state == CraftableItemState.locked_level)
                {
                    if (SkillManager.GetExpLevel() >= items[i].requiredLevel)
                    {
                        items[i].state = CraftableItemState.unlocked;
                    }
                    else
                    {
                        items[i].state = CraftableItemState.locked_level;
                    }
                }

                items[i].itemDrawer.state = items[i].state;

                for (int j = 0; j < items[i].components.Length; j++)
                {
                    // Component stocks are cached once here and then read by DrawCrafting,
                    // IsAbleToCraft and CraftButtonClick.
                    items[i].components[j].cachedStock = GameData.instance.GetItemStock(items[i].components[j].itemType);
                }
            }
            else
            {
                itemDrawers[i].gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Applies the same lock rule as Initialize, but against the new level. The grid is redrawn
    /// only while the tab is open.
    /// </summary>
    private void OnExpLevelCompleted(SkillLevel previousLevel, SkillLevel newLevel)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].state == CraftableItemState.none || items[i].state == CraftableItemState.locked_level)
            {
                if (newLevel.level >= items[i].requiredLevel)
                {
                    items[i].state = CraftableItemState.unlocked;
                }
                else
                {
                    items[i].state = CraftableItemState.locked_level;
                }
            }

            items[i].itemDrawer.state = items[i].state;
        }

        if(isOpened)
        {
            DrawCraftItems();
        }
    }

    /// <summary>
    /// On first opening, item 0 is selected; if it is not unlocked, SelectItem returns and nothing
    /// is drawn. Later openings redraw the grid and the panel for the kept selection.
    /// </summary>
    void OnShowUITab()
    {
        if(currentItem == null)
        {
            SelectItem(0);
        }
        else
        {
            DrawCraftItems();
            DrawCrafting();
        }
    }

    public void SelectItem(int id)
    {
        SelectItem(items[id]);
    }

    /// <summary>
    /// Each recipe of the given type is selected in turn, so with several matches the last unlocked
    /// one stays selected.
    /// </summary>
    public void SelectItem(ItemType itemType)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].itemType == itemType)
            {
                SelectItem(items[i]);
            }
        }
    }

    /// <summary>
    /// Recipes that are not unlocked are ignored. The multiplier resets only when the selection
    /// changes, so picking the same recipe again keeps its batch count.
    /// </summary>
    public void SelectItem(CraftableItem item)
    {
        if (item.state != CraftableItemState.unlocked)
        {
            return;
        }

        if (currentItem != item)
        {
            productionCountMultiplier = 1;
        }

        currentItem = item;

        DrawCrafting();
        for (int i = 0; i < componentDrawers.Length; i++)
        {
            if (componentDrawers[i].root.activeInHierarchy)
            {
                // The index is passed through RunAction's argument rather than captured, because a
                // for-loop variable is shared by every closure and would have moved on by the time
                // the delayed call runs. Punches are staggered by 0.05 s per drawer.
                SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(i, (x) => FUtils.PunchScale(componentDrawers[x].rootT, 0.15f, 0.2f, 9, 5), i * 0.05f);
            }
        }

        CoroutineManager.instance.RunAction(() => FUtils.PunchScale(craftItemDrawer.rootT, 0.1f, 0.3f, 10, 1), 0.1f);
        DrawCraftItems();
    }

    /// <summary>
    /// A direction of 1 raises the multiplier only if stock covers the larger batch. For example,
    /// at 3 with a component needing 2 each, going to 4 needs 8, so with 7 in stock it reverts to
    /// 3. Any other direction is added and clamped to at least 1, and the panel punches only if the
    /// value changed.
    /// </summary>
    public void AddItem(int direction)
    {
        if (currentItem != null)
        {
            int prevMulti = productionCountMultiplier;

            if (direction == 1)
            {
                productionCountMultiplier += direction;
                if (IsAbleToCraft())
                {
                    FUtils.PunchScale(craftItemDrawer.rootT, 0.1f, 0.3f, 10, 1);
                }
                else
                {
                    productionCountMultiplier = prevMulti;
                }
            }
            else
            {
                productionCountMultiplier = Mathf.Clamp(prevMulti + direction, 1, int.MaxValue);

                if (productionCountMultiplier != prevMulti)
                {
                    FUtils.PunchScale(craftItemDrawer.rootT, 0.1f, 0.3f, 10, 1);
                }
            }

            DrawCrafting();
        }
    }

    /// <summary>
    /// Refreshes every grid slot from its recipe's state. An unlocked slot punches when its count
    /// text changes, such as after a crafted copy lands, and a level-locked slot shows its required
    /// level.
    /// </summary>
    public void DrawCraftItems()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].itemDrawer.state = (items[i].state);
            if (items[i].state == CraftableItemState.unlocked)
            {
                string ammountString = "x" + items[i].cachedStock.GetAmount(items[i].itemAmountArgs);
                if (ammountString != items[i].itemDrawer.itemCountText.text)
                {
                    FUtils.PunchScale(items[i].itemDrawer.rootT, 0.1f, 0.3f, 10, 1);
                }
                items[i].itemDrawer.itemCountText.text = ammountString;
            }
            else if (items[i].state == CraftableItemState.locked_level)
            {
                items[i].itemDrawer.itemLevelRequiredText.text = "LVL " + items[i].requiredLevel;
            }
            items[i].itemDrawer.DrawState(items[i].state);
        }
    }

    /// <summary>
    /// Needs a selected recipe. The output reads productionCount times the multiplier, so 2 × 3
    /// gives "x6". Each component reads stock/needed, so 7 in stock, 2 per batch and multiplier 3
    /// give "7/6". Drawers beyond the recipe's component count are hidden.
    /// </summary>
    public void DrawCrafting()
    {
        craftItemDrawer.icon.sprite = currentItem.iconSprite;
        craftItemDrawer.itemCountText.text = ("x" + (currentItem.productionCount * productionCountMultiplier));

        for (int i = 0; i < componentDrawers.Length; i++)
        {
            if (i < currentItem.components.Length)
            {
                componentDrawers[i].root.SetActive(true);
                componentDrawers[i].icon.sprite = currentItem.components[i].iconSprite;
                componentDrawers[i].countText.text = currentItem.components[i].cachedStock.GetAmount(currentItem.components[i].itemAmountArgs) + "/" + (currentItem.components[i].count * productionCountMultiplier);
            }
            else
            {
                componentDrawers[i].root.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Checks components in order and stops at the first one whose stock cannot supply count ×
    /// multiplier. A recipe with no components counts as craftable.
    /// </summary>
    private bool IsAbleToCraft()
    {
        bool success = true;
        for (int i = 0; i < currentItem.components.Length; i++)
        {
            success = currentItem.components[i].cachedStock.CheckPick(currentItem.components[i].count * productionCountMultiplier, currentItem.components[i].itemPickArgs).success;

            if (!success)
            {
                break;
            }
        }

        return success;
    }

    /// <summary>
    /// All components are checked before any is picked, so a failed check leaves stock untouched.
    /// On success each component is picked, the product is put, and a copy of the panel flies to
    /// the recipe's grid slot. The panel is redrawn either way to show the new stock.
    /// </summary>
    public void CraftButtonClick()
    {
        if (currentItem == null) { return; }

        bool craftable = IsAbleToCraft();

        if (craftable)
        {
            for (int i = 0; i < currentItem.components.Length; i++)
            {
                currentItem.components[i].cachedStock.Pick(currentItem.components[i].count * productionCountMultiplier, currentItem.components[i].itemPickArgs);
            }

            currentItem.cachedStock.Put(currentItem.productionCount * productionCountMultiplier, currentItem.itemPutArgs);

            if (craftItemDrawerCopy.Count > 0)
            {
                craftItemDrawerCopy.Add(UnityEngine.Object.Instantiate(craftItemDrawer.rootT.gameObject, craftItemDrawer.rootT.parent).GetComponent<Transform>());
                CraftedItemAnimation(craftItemDrawerCopy[craftItemDrawerCopy.Count - 1], currentItem.itemDrawer.rootT);
            }
            else
            {
                craftItemDrawerCopy.Add(UnityEngine.Object.Instantiate(craftItemDrawer.rootT.gameObject, craftItemDrawer.rootT.parent).GetComponent<Transform>());
                CraftedItemAnimation(craftItemDrawerCopy[craftItemDrawerCopy.Count - 1], currentItem.itemDrawer.rootT);
            }
        }
        else
        {

        }

        DrawCrafting();
    }

    /// <summary>
    /// Runs when a copy lands. The grid is redrawn first so the slot's new count appears on
    /// arrival, then the copy is dropped from the list and destroyed.
    /// </summary>
    private void OnCraftedItemAnimComplete(Transform objToDestroy)
    {
        DrawCraftItems();
        craftItemDrawerCopy.Remove(objToDestroy);
        Destroy(objToDestroy.gameObject);
    }

    private void CraftedItemAnimation(Transform from, Transform to)
    {
        startCraftItemPosition = from.position;
        StartCoroutine(craftedItemAnimation(from, to));
    }

    IEnumerator craftedItemAnimation(Transform from, Transform to)
    {
        float t = 0;
        float v = 0;

        startCraftItemPosition = from.position;

        // Reparenting to the canvas and moving to the last sibling draws the copy above the tab's
        // other UI while it flies.
        from.SetParent(canvasT);
        from.SetAsLastSibling();

        // The bend point of the path, half the canvas's scaled height above the canvas transform's
        // position.
        Vector3 middle = canvas.transform.position + Vector3.up * canvas.GetComponent<RectTransform>().sizeDelta.y * canvas.transform.localScale.y * 0.5f;
        Vector3 targetPosition = to.position;
        Vector3 startPsoition = from.position;
        Vector3 startLocalScale = from.localScale;

        while (t <= 1)
        {
            // t grows by 1.3 per second, so a flight lasts about 0.77 s; v = t³ starts slow and
            // speeds up.
            t += Time.deltaTime * 1.3f;

            v = t * t * t;


            // The aim point moves from middle to the slot by v, and the copy moves toward that aim
            // point by v, which bends the path through middle; at t 0.5, v is 0.125. Reading
            // to.position each frame follows a moving slot, and Vector3.Lerp clamps v, so the last
            // step past t 1 still ends on the slot.
            targetPosition = Vector3.Lerp(middle, to.position, v);

            from.position = Vector3.Lerp(startPsoition, targetPosition, v);
            // Scale follows the curve over t, relative to the copy's starting scale.
            from.localScale = startLocalScale * craftedItemScaleCurve.Evaluate(t);

            yield return null;
        }

        OnCraftedItemAnimComplete(from);
    }


    #region UITAB
    [Header("UITab")]
    public int tabID = 0;
    public bool needsCameraViewport = false;
    public RectTransform rootRect;
    public Vector2 tabsHiddenOffsetMin;
    public Vector2 tabsShownOffsetMin;

    public Vector2 tabsHiddenOffsetMax;
    public Vector2 tabsShownOffsetMax;

    public GameObject activationObject;

    public Tween tween;

    private Camera cachedCamera;
    public bool isOpened = false;


    public int GetID()
    {
        return tabID;
    }

    /// <summary>
    /// Tweens x from 0 to 1 over swtichSpeed seconds, lerping the offsets with their horizontal
    /// parts multiplied by direction. With a camera viewport, the rect x moves from 0 to direction,
    /// shifting it a full width aside. The object deactivates when the tween ends, and the tween is
    /// kept in tween and targeted at this tab.
    /// </summary>
    public virtual void Hide(int direction)
    {
        isOpened = false;

        // Requires a current process, which supplies the camera.
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;

        tween = DOTween.To(() => 0f,
           (x) =>
           {
               rootRect.offsetMin = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y), new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
               rootRect.offsetMax = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y), new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);

               if (needsCameraViewport)
               {
                   cachedCamera.rect = new Rect(direction * x, 0, 1, 1);
               }
           }, 1, swtichSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() =>
           {
               activationObject.SetActive(false);
           });
    }

    /// <summary>
    /// Runs x from 1 down to 0, the reverse of Hide; the camera rect x goes from direction back to
    /// 0, for example from 1 to 0. The previous tab hides toward -direction, so both tabs slide the
    /// same way, then OnShowUITab draws the content.
    /// </summary>
    public virtual void Show(int direction, IUITab prevTab)
    {
        isOpened = true;
        cachedCamera = Game.instance.currentProcess.GetMiscellaneous().camera;

        if (needsCameraViewport)
        {
            cachedCamera.enabled = true;
        }

        activationObject.SetActive(true);
        Debug.Log("ACTIVATWE " + base.gameObject.name);
        DOTween.To(() => 1f,
           (x) =>
           {
               rootRect.offsetMin = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMin.x, tabsHiddenOffsetMin.y), new Vector2(direction * tabsShownOffsetMin.x, tabsShownOffsetMin.y), x);
               rootRect.offsetMax = Vector2.Lerp(new Vector2(direction * tabsHiddenOffsetMax.x, tabsHiddenOffsetMax.y), new Vector2(direction * tabsShownOffsetMax.x, tabsShownOffsetMax.y), x);

               if (needsCameraViewport)
               {
                   cachedCamera.rect = new Rect(Mathf.Lerp(direction, 0, 1 - x), 0, 1, 1);
               }
           }, 0, swtichSpeed).SetEase(Ease.OutExpo).SetTarget(this).OnComplete(() =>
           {
               // When the slide ends, the camera stays on only if this tab uses it.
               cachedCamera.enabled = needsCameraViewport;
           });
        prevTab.Hide(-direction);

        OnShowUITab();
    }
    /// <summary>
    /// Duration in seconds of both slide tweens.
    /// </summary>
    private float swtichSpeed = 0.5f;
    #endregion
}
