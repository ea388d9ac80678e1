/*
 * Runs timed production streams. Each automated stream takes its input through its production
 * handler, waits for supplementSpan, and then hands out its output; it stays stopped while its
 * output stock is full. Update runs ProcessSupplement every frame and refreshes the progress bars
 * every fifth frame, but only after Initialize has built stockProgress and linked the streams to
 * GameData. Stock-change events recheck fullness for the streams that use or produce the changed
 * item, so taking output away can restart a stopped stream. The base production handler is always
 * ready, never full and moves nothing; the two subclasses work on wood stocks.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;


public struct ProcessStartResult
{
    public ProcessStartResultType result;

    public ProcessStartResult(ProcessStartResultType r)
    {
        this.result = r;
    }
}

public struct ProcessSuspendResult
{
    public ProcessSuspendResultType result;

    public ProcessSuspendResult(ProcessSuspendResultType r)
    {
        this.result = r;
    }
}


public class ProcessItemsController : SerializedMonoBehaviour
{
    [ValidateInput("CheckIfPrefab", "[ONLY PREFAB EDITING]", InfoMessageType.Error)]
    public GameData data;
    public StorageTab storageTab;
    public List<ProcessStream> processStreams;
    /// <summary>
    /// Progress from 0 to 1 for each process type, passed to the storage tab's bars. Initialize
    /// adds one key per stream, so each stream needs a distinct processType, as Dictionary.Add
    /// throws on a repeated key.
    /// </summary>
    public Dictionary<ProcessType, float> stockProgress;
    public bool processingEnabled = true;
    /// <summary>
    /// Update does nothing until Initialize has filled stockProgress and the stream references.
    /// </summary>
    bool isInitialized;

    bool CheckIfPrefab(GameData value) => this.gameObject.scene.name == null;

    public void Initialize()
    {
        stockProgress = new Dictionary<ProcessType, float>();

        for (int i = 0; i < processStreams.Count; i++)
        {
            stockProgress.Add(processStreams[i].processType, 0f);
            // Timers start from the moment of initialization.
            processStreams[i].lastSupplementTime = DateTime.Now;
            processStreams[i].process = data.GetIndustrialProcess(processStreams[i].processType);
            processStreams[i].isFilled = processStreams[i].productionHandler.IsFilled(processStreams[i].productionOutput);
        }

        GameData.instance.OnAnyStockChanged += OnAnyStockChanged;
        processingEnabled = true;
        isInitialized = true;
    }

    void Update()
    {
        if (isInitialized)
            if (processingEnabled)
            {
                ProcessSupplement();

                // Every fifth frame; at 60 fps the bars update 12 times a second.
                if (Time.frameCount % 5 == 0)
                    RefreshProgressBars();
            }
    }

    public void OnAnyStockChanged(StockChangedEvent e)
    {
        // Any change without an increase, including equal counts, is handled as a pick.
        if (e.newCount > e.previousCount)
        {
            HandleItemPut(e);
        }
        else
            HandleItemPick(e);
    }

    public void EnableProcessing(bool enable)
    {
        processingEnabled = enable;
    }

    void HandleItemPut(StockChangedEvent e)
    {

        List<ProcessStream> inputingProcessStreams = GetInputingStreamsByItem(e.itemType);

        if (inputingProcessStreams != null)
            for (int i = 0; i < inputingProcessStreams.Count; i++)
            {
                ProcessStream targetStream = inputingProcessStreams[i];

                // Only automated streams recheck fullness; for every matching stream, the tab
                // entry is refreshed.
                if (targetStream.isAutomated)
                    targetStream.isFilled = targetStream.productionHandler.IsFilled(targetStream.productionOutput);

                storageTab.Refresh(targetStream.processType);
            }
    }

    /// <summary>
    /// Taking an item out of an output stock frees room. A stream that is still full pins its bar
    /// at 1, otherwise it is set running again once it holds or can take its input.
    /// </summary>
    void HandleItemPick(StockChangedEvent e)
    {
        List<ProcessStream> outputingProcessStreams = GetOutputingStreamsByItem(e.itemType);

        if (outputingProcessStreams != null)
            for (int i = 0; i < outputingProcessStreams.Count; i++)
            {
                ProcessStream targetStream = outputingProcessStreams[i];

                if (targetStream.isAutomated)
                {
                    targetStream.isFilled = targetStream.productionHandler.IsFilled(targetStream.productionOutput);

                    // In the not-full branch, withdrawedInput set means the input was taken before
                    // the stream stopped, so it resumes without taking input again.
                    if(targetStream.isFilled)
                    {
                        stockProgress[targetStream.processType] = 1f;
                        storageTab.RefreshProgressBarInstant(targetStream.processType, 1f);
                    }
                    else if (targetStream.withdrawedInput || targetStream.productionHandler.IsReadyToProduce(targetStream.productionInput))
                        targetStream.isRunning = true; 
                }

                storageTab.Refresh(targetStream.processType);


            }
    }

    public ProcessStream GetProcessStream(ProcessType processType)
    {
        for (int i = 0; i < processStreams.Count; i++)
        {
            if (processStreams[i].processType == processType)
                return processStreams[i];
        }

        return null;
    }

    /// <summary>
    /// Returns every stream whose output list has the item type, each stream once, or an empty
    /// list; GetInputingStreamsByItem does the same over input lists.
    /// </summary>
    public List<ProcessStream> GetOutputingStreamsByItem(ItemType itemType)
    {
        List<ProcessStream> list = new List<ProcessStream>();

        for (int i = 0; i < processStreams.Count; i++)
        {
            bool found = false;

            for (int j = 0; j < processStreams[i].productionOutput.Count; j++)
            {
                if (processStreams[i].productionOutput[j].itemType == itemType)
                {

                    found = true;
                    break;
                }
            }

            if (found) list.Add(processStreams[i]);
        }

        return list;
    }

    public List<ProcessStream> GetInputingStreamsByItem(ItemType itemType)
    {
        List<ProcessStream> list = new List<ProcessStream>();

        for (int i = 0; i < processStreams.Count; i++)
        {
            bool found = false;

            for (int j = 0; j < processStreams[i].productionInput.Count; j++)
            {
                if (processStreams[i].productionInput[j].itemType == itemType)
                {

                    found = true;
                    break;
                }
            }

            if (found) list.Add(processStreams[i]);
        }

        return list;
    }

    /// <summary>
    /// Per automated stream, a small state machine. If the stream is stopped and the handler is
    /// ready, it takes input and starts, unless the output is full. If the handler isn't ready, the
    /// timer keeps being reset. A running stream that is full stops. A running stream that isn't
    /// full takes its input once and, when the span has passed, hands out output and stops. After
    /// stopping, the next batch starts on a later call through the stopped branch.
    /// </summary>
    public void ProcessSupplement()
    {

        DateTime now = DateTime.Now;

        for (int i = 0; i < processStreams.Count; i++)
        {
            if (processStreams[i].isAutomated)
            {
                if (processStreams[i].isRunning)
                {
                    if (processStreams[i].isFilled)
                    {
                        processStreams[i].lastSupplementTime = now;
                        stockProgress[processStreams[i].processType] = 0f;
                        processStreams[i].isRunning = false;
                    }
                    else
                    {
                        // A running stream whose input hasn't been taken yet takes it here and
                        // restarts its timer.
                        if (!processStreams[i].withdrawedInput)
                        {
                            processStreams[i].productionHandler.WithdrawInputItems(processStreams[i].productionInput);
                            processStreams[i].lastSupplementTime = now;
                            processStreams[i].withdrawedInput = true;
                            storageTab.Refresh(processStreams[i].processType);
                        }

                        // With a span of 0 days, 0 hours, 0 minutes, 30 seconds, input taken at
                        // 12:00:00 yields output on the first call at or after 12:00:30.
                        if (now >= processStreams[i].lastSupplementTime + (TimeSpan)processStreams[i].supplementSpan)
                        {
                            processStreams[i].lastSupplementTime = now;
                            processStreams[i].productionHandler.DistributeOutputItems(processStreams[i].productionOutput);

                            processStreams[i].withdrawedInput = false;
                            storageTab.OnGetSupplement(processStreams[i].processType);
                            // Fullness is checked again after the output goes in, so a batch that
                            // fills the stock keeps the stream from restarting.
                            processStreams[i].isRunning = false;
                            processStreams[i].isFilled = processStreams[i].productionHandler.IsFilled(processStreams[i].productionOutput);
                            stockProgress[processStreams[i].processType] = 0f;
                            storageTab.RefreshProgressBarInstant(processStreams[i].processType, 0f);
                            storageTab.Refresh(processStreams[i].processType);
                        }
                    }
                }
                else
                {
                    if (processStreams[i].productionHandler.IsReadyToProduce(processStreams[i].productionInput))
                    {
                        if (!processStreams[i].isFilled)
                        {
                            processStreams[i].lastSupplementTime = now;
                            processStreams[i].productionHandler.WithdrawInputItems(processStreams[i].productionInput);
                            processStreams[i].withdrawedInput = true;
                            processStreams[i].isRunning = true;
                            storageTab.Refresh(processStreams[i].processType);
                        }

                    }
                    else
                    {
                        // While the handler isn't ready, the timestamp follows the current time,
                        // so progress counts from when production can actually begin.
                        processStreams[i].lastSupplementTime = now;
                        stockProgress[processStreams[i].processType] = 0f;
                        processStreams[i].isRunning = false;
                    }
                }
            }
        }

        // Called once per pass, after every stream has been handled.
        storageTab.TickUpdate();
    }

    /// <summary>
    /// Only running streams get new values; stopped streams keep the last value written elsewhere.
    /// A stream that is running but full shows 1.
    /// </summary>
    public void RefreshProgressBars()
    {
        for (int i = 0; i < processStreams.Count; i++)
        {
            if (processStreams[i].isRunning)
            {
                if (processStreams[i].isFilled)
                {
                    stockProgress[processStreams[i].processType] = 1;
                }
                else
                    stockProgress[processStreams[i].processType] = GetSupplementProgress(processStreams[i]);
            }
        }

        storageTab.RefreshProgressBars(stockProgress);
    }

    public float GetSupplementProgress(ProcessStream s)
    {
        // Elapsed ticks divided by span ticks, clamped to 0..1; for example, 15 s into a 30 s span
        // gives 0.5.
        return Mathf.Clamp01((float)(DateTime.Now - s.lastSupplementTime).Ticks / (float)(long)s.supplementSpan);
    }

    private void OnApplicationFocus(bool focus)
    {
        // Saving all game data whenever the app loses focus.
        if (!focus)
        {
            GameData.instance.SaveAllData();
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {

        }
    }

    private void OnApplicationQuit()
    {
    }

}




/// <summary>
/// Plain state for one production line. isFilled caches the handler's IsFilled result, isRunning
/// marks a batch in progress, and withdrawedInput marks that the current batch's input has been
/// taken.
/// </summary>
public class ProcessStream
{
    public ProcessType processType;
    public bool isAutomated;
    public bool isFilled;
    public bool isRunning;
    public bool withdrawedInput;
    public TimeSpanStruct supplementSpan;
    [HideInInspector]
    public DateTime lastSupplementTime;
    [HideInInspector]
    public IndustrialProcess process;
    public ProcessProductionHandler productionHandler;
    public List<ProductionItem> productionInput;
    public List<ProductionItem> productionOutput;
}

/// <summary>
/// Default handler: always ready, never full, and moves no items; subclasses override the steps
/// they need.
/// </summary>
public class ProcessProductionHandler
{
    public ProcessProductionHandler()
    {

    }


    public virtual bool IsReadyToProduce(List<ProductionItem> inputItems)
    {
        return true;
    }

    public virtual void WithdrawInputItems(List<ProductionItem> inputItems)
    {

    }

    public virtual void DistributeOutputItems(List<ProductionItem> outputItems)
    {

    }

    public virtual bool IsFilled(List<ProductionItem> outputItems)
    {
        return false;
    }
}

/// <summary>
/// Needs no input. The withdraw step only picks a random wood type, and the distribute step puts
/// one branched log of that type. The stream is full when the branched-log amount queried with
/// WoodType.ALL equals its capacity.
/// </summary>
public class GetBranchedLogPPH : ProcessProductionHandler
{
    public WoodType selectedWoodType;

    public GetBranchedLogPPH()
    {

    }

    public override bool IsReadyToProduce(List<ProductionItem> inputItems)
    {
        return true;
    }

    public override bool IsFilled(List<ProductionItem> outputItems)
    {
        IItemStock stock = GameData.instance.GetItemStock(ItemType.BRANCHED_LOG);

        return stock.GetAmount((object)WoodType.ALL) == stock.GetCapacity();
    }

    public override void WithdrawInputItems(List<ProductionItem> inputItems)
    {
        selectedWoodType = GameData.GetRandomWoodType();
    }

    public override void DistributeOutputItems(List<ProductionItem> outputItems)
    {
        GameData.instance.GetItemStock(ItemType.BRANCHED_LOG).Put(1, new WoodTypedItemPutArgs(selectedWoodType));
    }
}

/// <summary>
/// Ready while any branched log is in stock. Withdrawing picks one at random and remembers its wood
/// type from the first returned item. Output is one log plus a branch count from Random.Range,
/// whose integer upper bound is exclusive. The stream is full only when both the log and branch
/// stocks are at capacity.
/// </summary>
public class CutBranchedLogPPH : ProcessProductionHandler
{
    public WoodType selectedWoodType;

    public CutBranchedLogPPH()
    {

    }

    public override bool IsReadyToProduce(List<ProductionItem> inputItems)
    {
        return GameData.branchedLogStock.GetAmount((object)WoodType.ALL) > 0;
    }

    

    public override bool IsFilled(List<ProductionItem> outputItems)
    {
        return GameData.logStock.GetAmount((object)WoodType.ALL) == GameData.logStock.GetCapacity() &&
            GameData.branchStock.GetAmount((object)WoodType.ALL) == GameData.branchStock.GetCapacity();
    }

    public override void WithdrawInputItems(List<ProductionItem> inputItems)
    {
        List<BranchedLogItem> outputList;

        GameData.branchedLogStock.Pick(1, new WoodTypedItemPickArgs(WoodType.RANDOM, true), out outputList);

        selectedWoodType = outputList[0].woodType;
    }

    public override void DistributeOutputItems(List<ProductionItem> outputItems)
    {
        GameData.logStock.Put(1, new WoodTypedItemPutArgs(selectedWoodType));
        GameData.branchStock.Put(UnityEngine.Random.Range(BranchedLogGenerator.minBranchesCount, BranchedLogGenerator.maxBranchesCount), new WoodTypedItemPutArgs(selectedWoodType));
    }

}

/// <summary>
/// Serializable days, hours, minutes, seconds and milliseconds that convert to and from TimeSpan;
/// the conversion to long gives ticks of 100 ns, so 1 minute 30 seconds gives 900,000,000.
/// </summary>
[System.Serializable]
public class TimeSpanStruct
{
    public int days, hours, minutes, seconds, milliseconds;

    public TimeSpanStruct(int day, int hour, int minute, int second, int millisecond)
    {
        days = day;
        hours = hour;
        minutes = minute;
        seconds = second;
        milliseconds = millisecond;
    }

    /// <summary>
    /// Goes through the TimeSpan conversion below and returns its Ticks.
    /// </summary>
    public static implicit operator long(TimeSpanStruct s)
    {
        TimeSpan span = s;
        return span.Ticks;
    }

    public static implicit operator TimeSpan(TimeSpanStruct s)
    {
        return new TimeSpan(s.days, s.hours, s.minutes, s.seconds, s.milliseconds);
    }

    /// <summary>
    /// Keeps whole milliseconds only, dropping any finer ticks.
    /// </summary>
    public static implicit operator TimeSpanStruct(TimeSpan s)
    {
        return new TimeSpanStruct(s.Days, s.Hours, s.Minutes, s.Seconds, s.Milliseconds);
    }
}
