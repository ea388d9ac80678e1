using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("InProcess")]
public class ProductionStreamTests
{
    /// <summary>A storage row that draws nothing; the controller redraws rows as it goes.</summary>
    public class BlankRow : UIStorageListItem
    {
        public override void Refresh() { }
        public override void TickUpdate() { }
        public override void RefreshProgressBar(float value) { }
        public override void RefreshProgressBarInstant(float value) { }
        public override void OnGetSupplement() { }
    }

    const int SpanMs = 250;

    static ProcessStream Stream(ProcessType type, ProcessProductionHandler handler, ItemType[] input, ItemType[] output)
    {
        return new ProcessStream
        {
            processType = type,
            isAutomated = true,
            supplementSpan = new TimeSpanStruct(0, 0, 0, 0, SpanMs),
            productionHandler = handler,
            productionInput = input.Select(t => new ProductionItem { itemType = t }).ToList(),
            productionOutput = output.Select(t => new ProductionItem { itemType = t }).ToList()
        };
    }

    static BlankRow Row(ProcessType type)
    {
        BlankRow row = new GameObject(type.ToString()).AddComponent<BlankRow>();
        row.processType = type;
        return row;
    }

    /// <summary>
    /// Delivery then cutting, as the storage tab runs them: GameData comes from its Resources
    /// prefab, the stocks report to GameData.OnAnyStockChanged as GameData.Initialize wires them.
    /// </summary>
    [Fact]
    public void Streams_WithdrawOncePerSpan_Distribute_StopWhenFull_RestartWhenRoomIsMade()
    {
        EngineDriver.RegisterResource("Management/Game", EngineDriver.BuildPrefab(() =>
        {
            GameObject go = new GameObject("Game");
            go.AddComponent<GameData>();
            return go;
        }));
        GameData data = GameData.instance;
        WoodTypedStock<BranchedLogItem> branched = Stocks.Wood<BranchedLogItem>(ItemType.BRANCHED_LOG, 1, 0, 0, 0, 0, 0);
        WoodTypedStock<LogItem> logs = Stocks.Wood<LogItem>(ItemType.LOG, 1, 0, 0, 0, 0, 0);
        WoodTypedStock<BranchItem> branches = Stocks.Wood<BranchItem>(ItemType.BRANCH, 7, 0, 0, 0, 0, 0);
        data.stock = new List<IItemStock> { branched, logs, branches };
        data.OnAnyStockChanged = null;
        foreach (IItemStock s in data.stock)
            s.AddListener(e => data.OnAnyStockChanged(e));
        List<int> delivered = new List<int>();
        branched.AddListener(e => { if (e.newCount > e.previousCount) delivered.Add(Array.IndexOf(Stocks.Amounts(branched), 1)); });
        GameData.branchedLogStock = branched;
        GameData.logStock = logs;
        GameData.branchStock = branches;

        StorageTab tab = new GameObject("Storage").AddComponent<StorageTab>();
        tab.items = new List<UIStorageListItem> { Row(ProcessType.GET_BRANCHED_LOG), Row(ProcessType.CUT_BRANCHED_LOG) };
        ProcessItemsController c = new GameObject("Streams").AddComponent<ProcessItemsController>();
        c.data = data;
        c.storageTab = tab;
        c.processStreams = new List<ProcessStream>
        {
            Stream(ProcessType.GET_BRANCHED_LOG, new GetBranchedLogPPH(), new ItemType[0], new[] { ItemType.BRANCHED_LOG }),
            Stream(ProcessType.CUT_BRANCHED_LOG, new CutBranchedLogPPH(), new[] { ItemType.BRANCHED_LOG }, new[] { ItemType.LOG, ItemType.BRANCH })
        };
        c.Initialize();

        // Delivery withdraws (nothing to take) and starts; cutting has no input yet.
        c.ProcessSupplement();
        c.ProcessSupplement();
        Assert.Equal(0, branched.GetAmount(null));
        Thread.Sleep(SpanMs + 80);
        // The span is over: a branched log arrives, fills its stock, and cutting takes it at once.
        c.ProcessSupplement();
        Assert.Equal(0, branched.GetAmount(null));
        Assert.Equal(0, logs.GetAmount(null) + branches.GetAmount(null));
        // The pick made room, so delivery runs again; cutting took its input once for this cycle.
        c.ProcessSupplement();
        Assert.Equal(0, branched.GetAmount(null));
        Thread.Sleep(SpanMs + 80);
        // Cutting gives one log and 7..9 branches (capped at 7) of the species it took.
        c.ProcessSupplement();
        int[] logAmounts = Stocks.Amounts(logs);
        Assert.Equal(1, logAmounts.Sum());
        Assert.Equal(1, logAmounts[delivered[0]]);
        Assert.Equal(logAmounts.Select(a => a * 7), Stocks.Amounts(branches));
        Assert.Equal(1, branched.GetAmount(null));
        Assert.Equal(2, delivered.Count);
        // Both outputs are full: cutting stops and leaves the delivered log in stock.
        c.ProcessSupplement();
        Assert.Equal(1, branched.GetAmount(null));
        Assert.All(c.processStreams, p => Assert.False(p.isRunning));
        // Taking the log out makes room: cutting withdraws again.
        Assert.True(logs.Pick(1, new WoodTypedItemPickArgs(WoodType.ALL)).success);
        c.ProcessSupplement();
        Assert.Equal(0, branched.GetAmount(null));
    }

    [Fact]
    public void TimeSpanStruct_ConvertsToSpanAndTicks_ProgressIsElapsedShareOfSpan()
    {
        TimeSpanStruct s = new TimeSpanStruct(0, 0, 1, 30, 0);
        Assert.Equal(TimeSpan.FromSeconds(90), (TimeSpan)s);
        Assert.Equal(900000000L, (long)s);
        Assert.Equal(TimeSpan.FromSeconds(90), (TimeSpan)new TimeSpanStruct(0, 0, 0, 90, 0));
        TimeSpanStruct back = new TimeSpan(1, 2, 3, 4, 5) + TimeSpan.FromTicks(9999);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new[] { back.days, back.hours, back.minutes, back.seconds, back.milliseconds });

        ProcessItemsController c = new GameObject("Progress").AddComponent<ProcessItemsController>();
        ProcessStream stream = new ProcessStream { supplementSpan = new TimeSpanStruct(0, 0, 0, 10, 0) };
        stream.lastSupplementTime = DateTime.Now - TimeSpan.FromSeconds(2.5);
        Assert.InRange(c.GetSupplementProgress(stream), 0.25f, 0.27f);
        stream.lastSupplementTime = DateTime.Now - TimeSpan.FromSeconds(11);
        Assert.Equal(1f, c.GetSupplementProgress(stream));
    }
}
