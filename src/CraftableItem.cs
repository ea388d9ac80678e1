/*
 * Data for one recipe: the produced item and its count per batch, its unlock state and required
 * level, the components it consumes and its grid slot. The craft tab fills in cachedStock.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftableItem
{
    public ItemType itemType;
    public CraftableItemState state;
    public int requiredLevel;
    public object itemAmountArgs;
    public object itemPutArgs;
    public string itemName;
    public int productionCount;
    public Sprite iconSprite;
    public CraftableItemDrawer itemDrawer;
    public CraftComponent[] components;
    [HideInInspector]
    public IItemStock cachedStock;
}

[System.Serializable]
public class CraftComponentDrawer
{
    public Image icon;
    public TMPro.TextMeshProUGUI countText;
    public Transform rootT;
    public RectTransform rootRect;
    public GameObject root;
}
