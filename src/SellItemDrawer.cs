/*
 * Shows one item's icon and count, plays a scale punch whenever the shown count text changes, and
 * on click selects its item type in the sell tab.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SellItemDrawer : MonoBehaviour
{
    public SellTab sellTab;

    public RectTransform rect;
    public Image image;
    public TextMeshProUGUI countText;

    public ItemType itemType;
    public virtual void Refresh(int count, Sprite sprite)
    {
        image.sprite = sprite;
        string natureText = countText.text;
        countText.text = count.ToString();

        if (natureText != countText.text) {
            // Completing any running punch first returns the rect to its rest scale, so each punch
            // is 10% of that rest scale and punches do not stack.
            rect.DOComplete();
            rect.DOPunchScale(rect.localScale * 0.1f, 0.3f, 10, 1f);
        }

    }

    public void HandleClick()
    {
        sellTab.SelectItem(itemType, true);
    }
}
