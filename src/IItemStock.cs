using System;

/// <summary>
/// A stock of one item type. args depends on the stock: SimpleItemStock ignores it; wood-typed
/// stocks take a boxed WoodType for amounts (null means ALL) and WoodTypedItemPickArgs or
/// WoodTypedItemPutArgs for picks and puts.
/// </summary>
public interface IItemStock
{
    ItemType GetItemType();
    int GetCapacity();
    int GetAmount(object args = null);
    bool IsItemTypeOf(Type t);
    void AddListener(Action<StockChangedEvent> e);
    void RemoveListener(Action<StockChangedEvent> e);
    ItemPickResult Pick(int amount, object args);
    ItemPutResult Put(int amount, object args);
    ItemPickResult CheckPick(int amount, object args);
    void SaveData();
    void LoadData();
}
