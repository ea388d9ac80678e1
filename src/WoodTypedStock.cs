/*
 * Stores one item type split into per-wood-type entries of T, with a single capacity shared by all
 * entries; listeners get the stock-wide total before and after each change. Picks run in one of
 * three modes chosen from WoodTypedItemPickArgs: strict from one wood type, RANDOM one unit at a
 * time from random non-empty entries, or otherwise from the requested type first and then from the
 * other entries in list order. The second Pick overload does the same and also returns new item
 * objects describing what was taken. The save, load and put paths expect typedStocks to hold an
 * entry for each of wood types 3 to 7.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class WoodTypedStock<T> : IItemStock where T : WoodTypedItem, new()
    {

        [SerializeField]
        private ItemType itemType;

        [SerializeField]
        private int capacity = 72;

        [SerializeField]
        private int defaultCapacity = 20;

        /// <summary>
        /// One entry per wood type, filled in the inspector; Get and GetAmount read the first entry
        /// with a given type, so a later duplicate is only seen by the ALL total.
        /// </summary>
        [SerializeField]
        private List<T> typedStocks;

        private System.Action<StockChangedEvent> onStockChangedEvent;
        
        public ItemType GetItemType()
        {
            return itemType;
        }

        public int GetCapacity()
        {
            return capacity;
        }

        public void AddListener(System.Action<StockChangedEvent> e)
        {
            onStockChangedEvent += e;
        }
        public void RemoveListener(System.Action<StockChangedEvent> e)
        {
            onStockChangedEvent -= e;
        }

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

        /// <summary>
        /// Exact closed-type match, so WoodTypedStock&lt;LogItem&gt; does not match a request for
        /// WoodTypedStock&lt;WoodTypedItem&gt;.
        /// </summary>
        public bool IsItemTypeOf(Type t)
        {
            return typeof(WoodTypedStock<T>) == t;
        }

        /// <summary>
        /// Builds a new stock with a new list holding the same item objects, so amounts changed
        /// through either stock show in both, while list membership and listeners are not shared.
        /// </summary>
        public static explicit operator WoodTypedStock<WoodTypedItem>(WoodTypedStock<T> w)
        {
            var w2 = new WoodTypedStock<WoodTypedItem>()
            {
                typedStocks = w.typedStocks.Cast<WoodTypedItem>().ToList(),
                itemType = w.itemType,
                capacity = w.capacity,
                defaultCapacity = w.defaultCapacity
            };
            return w2;
        }

        /// <summary>
        /// args may be null, meaning all types, or a boxed WoodType; any other object fails the
        /// unboxing cast. ALL sums every entry, and a specific type returns the first matching
        /// entry's amount, or 0 when no entry has that type.
        /// </summary>
        public int GetAmount(object args = null)
        {
            WoodType woodType;
            if(args == null)
            {
                woodType = WoodType.ALL;
            }
            else
            {
                woodType = (WoodType) args;
            }

            int total = 0;
            int itemCount = typedStocks.Count;
            if (woodType == WoodType.ALL)
            {
                for (int i = 0; i < itemCount; i++)
                {
                    total += typedStocks[i].amount;
                }
            }
            else
            {
                for (int i = 0; i < itemCount; i++)
                {
                    if (typedStocks[i].woodType == woodType)
                    {
                        return typedStocks[i].amount;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Writes each wood type 3 to 7 under '&lt;itemType&gt;_KEY.&lt;value&gt;', e.g. LOG_KEY.3;
        /// the amount is read from Get's result without a check, so each of the five types needs an
        /// entry.
        /// </summary>
        public void SaveData()
        {
            WoodTypedItem lastItem = null;
            for (int i = 3; i < 3 + 5; i++)
            {
                lastItem = Get((WoodType) i);
                EncryptedPlayerPrefs.SetInt(itemType + "_KEY." + i, lastItem.amount, true);
            }
            // Capacity uses the same '_KEY.c' suffix as SimpleItemStock.
            EncryptedPlayerPrefs.SetInt(itemType + "_KEY.c", capacity, true);
        }

        /// <summary>
        /// Mirrors SaveData; a type with no saved amount falls back to its entry's defaultAmount,
        /// and capacity falls back to defaultCapacity.
        /// </summary>
        public void LoadData()
        {
            WoodTypedItem lastItem = null;
            for (int i = 3; i < 3 + 5; i++)
            {
                lastItem = Get((WoodType) i);
                lastItem.amount = EncryptedPlayerPrefs.GetInt(itemType + "_KEY." + i, lastItem.defaultAmount);
            }

            capacity = EncryptedPlayerPrefs.GetInt(itemType + "_KEY.c", defaultCapacity);
        }

        /// <summary>
        /// args must be a boxed WoodTypedItemPickArgs; unboxing null or another type throws.
        /// </summary>
        public ItemPickResult Pick(int amount, object args)
        {
            WoodTypedItemPickArgs w = (WoodTypedItemPickArgs) args;
            int itemCount = typedStocks.Count;
            // This local holds the current total across all types, not the limit, and hides the
            // capacity field inside this method.
            int capacity = GetAmount(WoodType.ALL);
            // Strict mode applies only to a concrete type; ALL and RANDOM take the non-strict or
            // random path even when isTypeStrict is set.
            if (w.isTypeStrict && w.woodType != WoodType.ALL && w.woodType != WoodType.RANDOM)
            {
                T item = Get(w.woodType);
                int orig = item.amount;
                if (orig >= amount)
                {
                    item.amount -= amount;
                    SendChangedEvent(capacity, capacity - amount);
                    // On success the count is the type's amount before the pick, not the amount
                    // taken: an entry of 5 picked for 3 leaves 2 and returns (true, 5). On failure
                    // it is the amount available, and nothing changes.
                    return new ItemPickResult(true, orig);
                }
                else
                {
                    return new ItemPickResult(false, item.amount);
                }
            }
            else
            {
                // The total check guarantees at least one non-empty entry on every pass, so the
                // index list is never empty when indexed. Each unit comes from an entry chosen
                // uniformly among the non-empty ones, not weighted by their sizes.
                if (w.woodType == WoodType.RANDOM)
                {
                    if (capacity >= amount)
                    {
                        List<int> l = new List<int>();
                        for (int i = amount; i > 0; i--)
                        {
                            l.Clear();
                            for (int j = 0; j < itemCount; j++)
                            {
                                if (typedStocks[j].amount > 0)
                                {
                                    l.Add(j);
                                }
                            }

                            int rI = Random.Range(0, l.Count);
                            typedStocks[l[rI]].amount --;
                        }
                        SendChangedEvent(capacity, capacity - amount);
                        return new ItemPickResult(true, amount);
                    }
                    else
                    {
                        // Failure reports the whole stock total and leaves every entry unchanged.
                        return new ItemPickResult(false, capacity);
                    }
                }

                //Not strict - take the requested type first, then the others
                
                int tempAmount = amount;
                // Works on copies in tempCounts so nothing changes unless the whole amount is
                // found. Example: entries [B:5, A:4] and a request for 6 of A: the first pass
                // takes 4 from A, leaving 2; the second pass takes 2 from B and stops, so the
                // stock becomes [B:3, A:0] and the event reports 9 to 3.
                int[] tempCounts = new int[itemCount];
                int total = 0;
                for (int i = 0; i < itemCount; i++)
                {
                    // Every entry is copied, not only matching ones, because the second pass and
                    // the final write-back read all of tempCounts.
                    tempCounts[i] = typedStocks[i].amount;
                    if (typedStocks[i].woodType == w.woodType)
                    {
                        if (tempCounts[i] >= tempAmount)
                        {
                            total += tempAmount;
                            tempCounts[i] -= tempAmount;
                            tempAmount = 0;
                        }
                        else
                        {
                            total += tempCounts[i];
                            tempAmount -= tempCounts[i];
                            tempCounts[i] = 0;
                        }
                    }
                }
                if (tempAmount > 0)
                {
                    // Walks entries in list order; the requested type's entry is already 0 if the
                    // first pass drained it, so it adds nothing.
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (tempCounts[i] >= tempAmount)
                        {
                            total += tempAmount;
                            tempCounts[i] -= tempAmount;
                            tempAmount = 0;
                        }
                        else
                        {
                            total += tempCounts[i];
                            tempAmount -= tempCounts[i];
                            tempCounts[i] = 0;
                        }
                        if (tempAmount <= 0)
                            break;
                    }
                }
                // Short of the amount: returns how many could be found and leaves the stock
                // untouched.
                if (tempAmount > 0)
                {
                    return new ItemPickResult(false, total);
                }

                // Commits the simulated counts only after the full amount was found.
                for (int i = 0; i < itemCount; i++)
                {
                    typedStocks[i].amount = tempCounts[i];
                }

                SendChangedEvent(capacity, capacity - amount);
                return new ItemPickResult(true, amount);
            }
        }

        /// <summary>
        /// Same selection rules as Pick; resultItems lists what was taken as new T objects built by
        /// GetObject, never the stock's own entries.
        /// </summary>
        public ItemPickResult Pick(int amount, object args, out List<T> resultItems)
        {
            WoodTypedItemPickArgs w = (WoodTypedItemPickArgs)args;
            // Callers must check success before using resultItems: the random and non-strict
            // failures set it to null, while a strict failure leaves it empty.
            resultItems= new List<T>();
            int itemCount = typedStocks.Count;
            int capacity = GetAmount(WoodType.ALL);
            if (w.isTypeStrict && w.woodType != WoodType.ALL && w.woodType != WoodType.RANDOM)
            {
                T item = Get(w.woodType);
                int orig = item.amount;
                if (orig >= amount)
                {
                    item.amount -= amount;
                    resultItems.Add(WoodTypedItem.GetObject<T>(item.woodType, amount));
                    SendChangedEvent(capacity, capacity - amount);
                    return new ItemPickResult(true, orig);
                }
                else
                {
                    return new ItemPickResult(false, item.amount);
                }
            }
            else
            {
                if (w.woodType == WoodType.RANDOM)
                {
                    if (capacity >= amount)
                    {
                        List<int> l = new List<int>();
                        for (int i = amount; i > 0; i--)
                        {
                            l.Clear();
                            for (int j = 0; j < itemCount; j++)
                            {
                                if (typedStocks[j].amount > 0)
                                {
                                    l.Add(j);
                                }
                            }

                            int rI = Random.Range(0, l.Count);
                            // One new item of amount 1 per unit, so the same wood type can appear
                            // several times in the list.
                            resultItems.Add(WoodTypedItem.GetObject<T>(typedStocks[l[rI]].woodType, 1));
                            typedStocks[l[rI]].amount--;
                        }
                        SendChangedEvent(capacity, capacity - amount);
                        return new ItemPickResult(true, amount);
                    }
                    else
                    {
                        resultItems = null;
                        return new ItemPickResult(false, capacity);
                    }
                }

                //Not strict - take the requested type first, then the others

                int tempAmount = amount;
                int[] tempCounts = new int[itemCount];
                int total = 0;
                for (int i = 0; i < itemCount; i++)
                {
                    tempCounts[i] = typedStocks[i].amount;
                    if (typedStocks[i].woodType == w.woodType)
                    {
                        if (tempCounts[i] >= tempAmount)
                        {
                            resultItems.Add(WoodTypedItem.GetObject<T>(typedStocks[i].woodType, tempAmount));
                            total += tempAmount;
                            tempCounts[i] -= tempAmount;
                            tempAmount = 0;
                        }
                        else
                        {
                            // When the requested type's entry is empty, this still adds an item
                            // with amount 0.
                            resultItems.Add(WoodTypedItem.GetObject<T>(typedStocks[i].woodType,tempCounts[i]));
                            total += tempCounts[i];
                            tempAmount -= tempCounts[i];
                            tempCounts[i] = 0;
                        }
                    }
                }
                if (tempAmount > 0)
                {
                    for (int i = 0; i < itemCount; i++)
                    {
                        // Unlike the plain Pick, this pass skips empty entries, so it adds no
                        // zero-amount items.
                        if (tempCounts[i] > 0)
                        {
                            if (tempCounts[i] >= tempAmount)
                            {
                                resultItems.Add(WoodTypedItem.GetObject<T>(typedStocks[i].woodType, tempAmount));
                                total += tempAmount;
                                tempCounts[i] -= tempAmount;
                                tempAmount = 0;
                            }
                            else
                            {
                                resultItems.Add(WoodTypedItem.GetObject<T>(typedStocks[i].woodType, tempCounts[i]));
                                total += tempCounts[i];
                                tempAmount -= tempCounts[i];
                                tempCounts[i] = 0;
                            }

                            if (tempAmount <= 0)
                                break;
                        }
                    }
                }

                if (tempAmount > 0)
                {
                        resultItems = null;
                    return new ItemPickResult(false, total);
                }

                for (int i = 0; i < itemCount; i++)
                {
                    typedStocks[i].amount = tempCounts[i];
                }

                SendChangedEvent(capacity, capacity - amount);
                return new ItemPickResult(true, amount);
            }
        }

        /// <summary>
        /// args must be a boxed WoodTypedItemPutArgs. The amount goes to Get's entry for that type,
        /// where RANDOM means any entry. The fit is checked against the total of all types:
        /// capacity 72, total 60 and a put of 5 give fitted with leftCapacity 12, the room before
        /// the put.
        /// </summary>
        public ItemPutResult Put(int amount, object args)
        {
            WoodTypedItemPutArgs w = (WoodTypedItemPutArgs) args;
            T item = Get(w.woodType);
            int orig = item.amount;
            int capacity = GetAmount(WoodType.ALL);
            if (capacity + amount <= this.capacity)
            {
                item.amount += amount;
                SendChangedEvent(capacity, capacity + amount);
                return new ItemPutResult(ItemPutResultInfo.fitted, this.capacity - capacity);
            }
            else
            {
                // Overflow adds only the free room and drops the rest: total 70 and a put of 5 add
                // 2, reaching 72, and leftCapacity reports 2, equal to what was added.
                item.amount += this.capacity - capacity;
                SendChangedEvent(capacity, this.capacity);
                return new ItemPutResult(ItemPutResultInfo.overflow, this.capacity - capacity);
            }
        }

        /// <summary>
        /// Same test and leftCapacity as Put, without changing amounts or firing events.
        /// </summary>
        public ItemPutResult CheckPut(int amount, object args)
        {
            WoodTypedItemPutArgs w = (WoodTypedItemPutArgs)args;
            T item = Get(w.woodType);
            int orig = item.amount;
            int capacity = GetAmount(WoodType.ALL);
            if (capacity + amount <= this.capacity)
            {
                return new ItemPutResult(ItemPutResultInfo.fitted, this.capacity - capacity);
            }
            else
            {
                return new ItemPutResult(ItemPutResultInfo.overflow, this.capacity - capacity);
            }
        }

        /// <summary>
        /// Gives the same answer as Pick for the same state and args without changing anything or
        /// firing events; in the strict branch the count is again the type's current amount.
        /// </summary>
        public ItemPickResult CheckPick(int amount, object args)
        {
            WoodTypedItemPickArgs w = (WoodTypedItemPickArgs)args;
            int itemCount = typedStocks.Count;
            if (w.isTypeStrict && w.woodType != WoodType.ALL && w.woodType != WoodType.RANDOM)
            {
                T item = Get(w.woodType);
                int orig = item.amount;
                if (orig >= amount)
                {
                    return new ItemPickResult(true, orig);
                }
                else
                {
                    return new ItemPickResult(false, item.amount);
                }
            }
            else
            {
                if (w.woodType == WoodType.RANDOM)
                {
                    // Success here depends only on whether the total covers the amount.
                    int capacity = GetAmount(WoodType.ALL);
                    if (capacity >= amount)
                    {
                        List<int> l = new List<int>();
                        for (int i = amount; i > 0; i--)
                        {
                            l.Clear();
                            for (int j = 0; j < itemCount; j++)
                            {
                                if (typedStocks[j].amount > 0)
                                {
                                    l.Add(j);
                                }
                            }

                            int rI = Random.Range(0, l.Count);
                        }
                            return new ItemPickResult(true, amount);
                    }
                    else
                    {
                        return new ItemPickResult(false, capacity);
                    }
                }

                //Not strict - take the requested type first, then the others

                int tempAmount = amount;
                // Same simulation as Pick, but tempCounts is never written back.
                int[] tempCounts = new int[itemCount];
                int total = 0;
                for (int i = 0; i < itemCount; i++)
                {
                    tempCounts[i] = typedStocks[i].amount;
                    if (typedStocks[i].woodType == w.woodType)
                    {
                        if (tempCounts[i] >= tempAmount)
                        {
                            total += tempAmount;
                            tempCounts[i] -= tempAmount;
                            tempAmount = 0;
                        }
                        else
                        {
                            total += tempCounts[i];
                            tempAmount -= tempCounts[i];
                            tempCounts[i] = 0;
                        }
                    }
                }
                if (tempAmount > 0)
                {
                    for (int i = 0; i < itemCount; i++)
                    {
                        if (tempCounts[i] >= tempAmount)
                        {
                            total += tempAmount;
                            tempCounts[i] -= tempAmount;
                            tempAmount = 0;
                        }
                        else
                        {
                            total += tempCounts[i];
                            tempAmount -= tempCounts[i];
                            tempCounts[i] = 0;
                        }
                        if (tempAmount <= 0)
                            break;
                    }
                }
                if (tempAmount > 0)
                {
                    return new ItemPickResult(false, total);
                }

                return new ItemPickResult(true, amount);
            }
        }

        /// <summary>
        /// RANDOM returns any entry uniformly, including empty ones; any other type returns the
        /// first matching entry, or null.
        /// </summary>
        public T Get(WoodType wt)
        {
            if (wt == WoodType.RANDOM)
            {
                return typedStocks[Random.Range(0, typedStocks.Count)];
            }
            for (int i = 0; i < typedStocks.Count; i++)
            {
                if (typedStocks[i].woodType == wt)
                {
                    return typedStocks[i];
                }
            }
            return null;
        }
    }
