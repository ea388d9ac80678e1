using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

/// <summary>
/// One recipe slot in the craft grid, drawing its lock, level-requirement and stock-count overlays
/// for a given state.
/// </summary>
public class CraftableItemDrawer : MonoBehaviour
{
    public CraftableItemState state;
    public ItemType itemType;
    public UIAnimButton button;
    public Image icon;
    public TextMeshProUGUI itemCountText;
    private CraftTab craftTab;
    public RectTransform rootRect;
    public Transform rootT;
    public RectTransform lockRect;
    public CanvasGroup lockGroup;

    public TextMeshProUGUI itemLevelRequiredText;

    public void Initialize(CraftTab craftTab, CraftableItem item)
    {
        this.craftTab = craftTab;
        itemType = item.itemType;
        icon.sprite = item.iconSprite;
    }

    public void HandleClick()
    {
        craftTab.SelectItem(itemType);
        // Clicks on locked slots still reach the tab, where SelectItem ignores anything not
        // unlocked; here the lock icon shakes as feedback.
        if(state == CraftableItemState.locked || state == CraftableItemState.locked_level)
        {
            // Completing the previous shake first returns the lock to rest rotation, so repeated
            // clicks don't compound the rotation.
            lockRect.DOKill(true);
            lockRect.DOShakeRotation(0.5f, 60, 10, 90);
        }
    }

    private void Update()
    {
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.E))
        {
            // In the editor only, the E key steps through the states and wraps back to none after
            // value 3.
            state++;
            if ((int)state > 3)
            {
                state = CraftableItemState.none;
            }

            DrawState(state);
        }
#endif
    }

    /// <summary>
    /// The none state draws nothing, so the slot keeps whatever it showed before.
    /// </summary>
    public void DrawState(CraftableItemState s)
    {
        if (s == CraftableItemState.locked)
        {
            SetLocked();
        }
        else if (s == CraftableItemState.unlocked)
        {
            SetUnlocked();
        }
        else if (s == CraftableItemState.locked_level)
        {
            SetLockedLevel();
        }
    }

    public void SetLocked()
    {
        TweenKiller();
        itemCountText.DOFade(0, 0.3f).OnComplete(() => itemCountText.gameObject.SetActive(false));
        itemLevelRequiredText.DOFade(0, 0.3f).OnComplete(() => itemLevelRequiredText.gameObject.SetActive(false));
        lockGroup.gameObject.SetActive(true);
        lockGroup.DOFade(1, 0.3f);
    }

    public void SetLockedLevel()
    {
        TweenKiller();
        itemCountText.DOFade(0, 0.3f).OnComplete(() => itemCountText.gameObject.SetActive(false));
        itemLevelRequiredText.gameObject.SetActive(true);
        itemLevelRequiredText.DOFade(1, 0.3f);
        lockGroup.gameObject.SetActive(true);
        lockGroup.DOFade(1, 0.3f);
    }

    public void SetUnlocked()
    {
        TweenKiller();
        itemCountText.gameObject.SetActive(true);
        itemCountText.DOFade(1, 0.3f);
        itemLevelRequiredText.DOFade(0, 0.3f).OnComplete(() => itemLevelRequiredText.gameObject.SetActive(false));
        lockGroup.DOFade(0, 0.3f).OnComplete(() => lockGroup.gameObject.SetActive(false));
    }

    public void SetAbleToCraft()
    {
    }

    private void TweenKiller()
    {
        // Only the lock rotation is completed; the fades are stopped where they are so the new
        // fade continues from the current alpha.
        DOTween.Kill(lockRect, true);
        DOTween.Kill(lockGroup);
        DOTween.Kill(itemCountText);
        DOTween.Kill(itemLevelRequiredText);
    }
}
