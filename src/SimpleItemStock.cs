/*
 * Stores a single count of one item type up to a capacity and tells listeners the count before and
 * after each change. Count and capacity are saved through EncryptedPlayerPrefs under
 * '<itemType>_KEY.0' and '<itemType>_KEY.c'.
 */
using UnityEngine;

public class SimpleItemStock : IItemStock {

    [SerializeField]
    private ItemType itemType;

    /// <summary>
    /// Replaced on LoadData by the saved capacity, or by defaultCapacity when none is saved.
    /// </summary>
    [SerializeField]
    private int capacity = 72;

    [SerializeField]
    private int defaultCapacity = 20;

    private int count;

    private System.Action<StockChangedEvent> onStockChangedEvent;

    private void SendChangedEvent(int prev, int current)
    {
        if (onStockChangedEvent != null)
        {
            StockChangedEvent e = new StockChangedEvent();
            e.previousCount = prev;
            e.newCount = current;
            e.itemType = itemType;
            onStockChangedEvent(e);
        }
    }

    public void AddListener(System.Action<StockChangedEvent> e)
    {
        onStockChangedEvent += e;
    }
    public void RemoveListener(System.Action<StockChangedEvent> e)
    {
        onStockChangedEvent -= e;
    }

    public int GetAmount(object args = null)
    {
        return count;
    }

    public int GetCapacity()
    {
        return capacity;
    }

    public ItemType GetItemType()
    {
        return itemType;
    }

    public bool IsItemTypeOf(System.Type t)
    {
        return typeof(SimpleItemStock) == t;
    }

    /// <summary>
    /// All or nothing: with too few items the count is unchanged and no event fires; args is
    /// ignored.
    /// </summary>
    public ItemPickResult Pick(int amount, object args)
    {
        if (count >= amount)
        {
            count -= amount;
            SendChangedEvent(count + amount, count);
            return new ItemPickResult(true, amount);
        }

        return new ItemPickResult(false, amount);
    }

    /// <summary>
    /// Overflow fills to capacity and drops the rest: count 70, capacity 72, putting 5 gives 72, an
    /// event from 70 to 72 and leftCapacity 0. On a fit, leftCapacity is the room left after
    /// adding.
    /// </summary>
    public ItemPutResult Put(int amount, object args)
    {
        if (count + amount <= capacity)
        {
            count += amount;
            SendChangedEvent(count - amount, count);
            return new ItemPutResult(ItemPutResultInfo.fitted, capacity - count);
        }

        int l = count;
        count = capacity;

        SendChangedEvent(l, count);

        return new ItemPutResult(ItemPutResultInfo.overflow, capacity - count);
    }

    public void SaveData()
    {
        EncryptedPlayerPrefs.SetInt(itemType + "_KEY.0", count, true);
        EncryptedPlayerPrefs.SetInt(itemType + "_KEY.c", capacity, true);
    }

    public void LoadData()
    {
        count = EncryptedPlayerPrefs.GetInt(itemType + "_KEY.0");
        capacity = EncryptedPlayerPrefs.GetInt(itemType + "_KEY.c", defaultCapacity);
    }

    /// <summary>
    /// Same test as Put without changing anything; leftCapacity here is the room before the put.
    /// </summary>
    public ItemPutResult CheckPut(int amount, object args)
    {
        if(count + amount <= capacity)
        {
            return new ItemPutResult(ItemPutResultInfo.fitted, capacity - count);
        }

        return new ItemPutResult(ItemPutResultInfo.overflow, capacity - count);
    }

    public ItemPickResult CheckPick(int amount, object args)
    {
        if(count >= amount)
        {
            return new ItemPickResult(true, amount);
        }

        return new ItemPickResult(false, amount);
    }
}
