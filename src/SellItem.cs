/*
 * Data for one sellable entry: stock, icon, price, drawer, cached count, stock arguments, and
 * optional child entries listed in a details pop-up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SellItem
{
    public ItemType itemType;
    [HideInInspector]
    public IItemStock itemStock;
    public Sprite itemSprite;
    public SellItemDrawer itemDrawer;
    public int totalItemCount = 0;
    public int price;
    public object sellArgs;
    public object stockPickArgs;

    public bool needsDrawDetails = false;
    public SellItemDetailsDrawer detailsDrawer;
    public List<SellItem> childItems;
}
