using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Stocks built as the engine would deserialize them from a scene.</summary>
static class Stocks
{
    /// <summary>A wood-typed stock with one entry per species OAK..HEVEA, in that order.</summary>
    public static WoodTypedStock<T> Wood<T>(ItemType type, int capacity, params int[] amounts) where T : WoodTypedItem, new()
    {
        string items = string.Join(",", amounts.Select((a, i) => "{\"woodType\":" + (3 + i) + ",\"amount\":" + a + "}"));
        return JsonUtility.FromJson<WoodTypedStock<T>>("{\"itemType\":\"" + type + "\",\"capacity\":" + capacity + ",\"typedStocks\":[" + items + "]}");
    }

    public static int[] Amounts(IItemStock stock)
    {
        return Enumerable.Range(3, 5).Select(w => stock.GetAmount((WoodType)w)).ToArray();
    }
}

[Collection("InProcess")]
public class StockRulesTests
{
    static WoodTypedItemPickArgs Strict(WoodType w) { return new WoodTypedItemPickArgs(w); }
    static WoodTypedItemPickArgs Loose(WoodType w) { return new WoodTypedItemPickArgs(w, false); }

    static void AssertPick(IItemStock stock, int amount, object args, bool success, int count)
    {
        ItemPickResult check = stock.CheckPick(amount, args);
        Assert.Equal((success, count), (check.success, check.count));
        ItemPickResult pick = stock.Pick(amount, args);
        Assert.Equal((success, count), (pick.success, pick.count));
    }

    [Fact]
    public void WoodTypedPicks_StrictRandomAndSpillOver_FailureLeavesStockUntouched()
    {
        WoodTypedStock<LogItem> s = Stocks.Wood<LogItem>(ItemType.LOG, 72, 9, 4, 3, 5, 0);
        // Strict: only the named species; success reports the amount held before the pick.
        AssertPick(s, 4, Strict(WoodType.OAK), true, 9);
        Assert.Equal(new[] { 5, 4, 3, 5, 0 }, Stocks.Amounts(s));
        AssertPick(s, 6, Strict(WoodType.OAK), false, 5);
        Assert.Equal(new[] { 5, 4, 3, 5, 0 }, Stocks.Amounts(s));
        // Strict with ALL is non-strict: the list in order.
        AssertPick(s, 7, Strict(WoodType.ALL), true, 7);
        Assert.Equal(new[] { 0, 2, 3, 5, 0 }, Stocks.Amounts(s));
        Assert.Equal(10, s.GetAmount(null));

        // Non-strict: the named species first, then the others in list order.
        s = Stocks.Wood<LogItem>(ItemType.LOG, 72, 3, 4, 5, 0, 0);
        AssertPick(s, 10, Loose(WoodType.BIRCH), true, 10);
        Assert.Equal(new[] { 0, 0, 2, 0, 0 }, Stocks.Amounts(s));
        AssertPick(s, 3, Loose(WoodType.OAK), false, 2);
        Assert.Equal(new[] { 0, 0, 2, 0, 0 }, Stocks.Amounts(s));

        // RANDOM: unit by unit from non-empty species only; on failure the count is the total.
        s = Stocks.Wood<LogItem>(ItemType.LOG, 72, 1, 0, 0, 5, 0);
        AssertPick(s, 7, Strict(WoodType.RANDOM), false, 6);
        Assert.Equal(new[] { 1, 0, 0, 5, 0 }, Stocks.Amounts(s));
        AssertPick(s, 6, Strict(WoodType.RANDOM), true, 6);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Stocks.Amounts(s));

        // The overload that hands out the picked pieces (processes stock the species they took).
        s = Stocks.Wood<LogItem>(ItemType.LOG, 72, 0, 0, 0, 2, 1);
        List<LogItem> items;
        Assert.False(s.Pick(4, Strict(WoodType.ALL), out items).success);
        Assert.Null(items);
        Assert.Equal(new[] { 0, 0, 0, 2, 1 }, Stocks.Amounts(s));
        Assert.True(s.Pick(3, Strict(WoodType.ALL), out items).success);
        Assert.Equal(new[] { "MAPLE 2", "HEVEA 1" }, items.Select(i => i.woodType + " " + i.amount));
        // RANDOM hands out one piece per unit taken.
        s = Stocks.Wood<LogItem>(ItemType.LOG, 72, 0, 0, 2, 0, 0);
        Assert.True(s.Pick(2, Strict(WoodType.RANDOM), out items).success);
        Assert.Equal(new[] { "PINE 1", "PINE 1" }, items.Select(i => i.woodType + " " + i.amount));
        Assert.Equal(0, s.GetAmount(null));
    }

    [Fact]
    public void WoodTypedPuts_FillUpToTheSharedLimit()
    {
        WoodTypedStock<LogItem> s = Stocks.Wood<LogItem>(ItemType.LOG, 20, 10, 6, 0, 0, 0);
        List<string> events = new List<string>();
        s.AddListener(e => events.Add(e.itemType + " " + e.previousCount + ">" + e.newCount));
        // leftCapacity is the room before the put, fitted or not.
        ItemPutResult check = s.CheckPut(2, new WoodTypedItemPutArgs(WoodType.BIRCH));
        ItemPutResult put = s.Put(2, new WoodTypedItemPutArgs(WoodType.BIRCH));
        Assert.Equal((ItemPutResultInfo.fitted, 4), (check.resultInfo, check.leftCapacity));
        Assert.Equal((ItemPutResultInfo.fitted, 4), (put.resultInfo, put.leftCapacity));
        check = s.CheckPut(5, new WoodTypedItemPutArgs(WoodType.PINE));
        put = s.Put(5, new WoodTypedItemPutArgs(WoodType.PINE));
        Assert.Equal((ItemPutResultInfo.overflow, 2), (check.resultInfo, check.leftCapacity));
        Assert.Equal((ItemPutResultInfo.overflow, 2), (put.resultInfo, put.leftCapacity));
        put = s.Put(1, new WoodTypedItemPutArgs(WoodType.OAK));
        Assert.Equal((ItemPutResultInfo.overflow, 0), (put.resultInfo, put.leftCapacity));
        Assert.Equal(new[] { 10, 8, 2, 0, 0 }, Stocks.Amounts(s));
        Assert.Equal(new[] { "LOG 16>18", "LOG 18>20", "LOG 20>20" }, events);
    }

    [Fact]
    public void SimpleStock_PickIsAllOrNothing_PutOverflowsToCapacity()
    {
        SimpleItemStock s = JsonUtility.FromJson<SimpleItemStock>("{\"itemType\":\"COAL\",\"capacity\":20}");
        List<string> events = new List<string>();
        s.AddListener(e => events.Add(e.previousCount + ">" + e.newCount));
        // Here leftCapacity is the room after the put.
        ItemPutResult put = s.Put(15, null);
        Assert.Equal((ItemPutResultInfo.fitted, 5), (put.resultInfo, put.leftCapacity));
        put = s.Put(8, null);
        Assert.Equal((ItemPutResultInfo.overflow, 0), (put.resultInfo, put.leftCapacity));
        Assert.Equal(20, s.GetAmount());
        // A failed pick takes nothing; the result count is the requested amount either way.
        AssertPick(s, 21, null, false, 21);
        Assert.Equal(20, s.GetAmount());
        AssertPick(s, 20, null, true, 20);
        Assert.Equal(0, s.GetAmount());
        Assert.Equal(new[] { "0>15", "15>20", "20>0" }, events);
    }
}
