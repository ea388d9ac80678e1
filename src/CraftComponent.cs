/*
 * Holds one required item type and count; GameData.Initialize fills cachedStock with that type's
 * stock.
 */
using System;
using UnityEngine;

[Serializable]
public class CraftComponent
{
    public ItemType itemType;
    public int count;
    public Sprite iconSprite;
    public object itemPickArgs;
    public object itemAmountArgs;

    [HideInInspector]
    public IItemStock cachedStock;
}
