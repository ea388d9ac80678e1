/*
 * Runs the branch-cutting production process: it picks branched logs from the shared stock, has
 * the cutter request a log of the picked wood type, and adds branch and log counts to a per-run
 * session. StartProcess and SuspendProcess are each gated by a check method.
 * CheckProcessStartResult stores the picked item in stockPickResult, which RequestLog reads, so a
 * pick must come before every log request. Timed callbacks toggle allowProcessSuspention, so
 * suspension is accepted only in windows between logs or once the stock is empty. A conveyor
 * trigger counts logs that land on it, makes them float and destroys them when they leave.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BranchProcessController : MonoBehaviour, IProcessController
{
    /// <summary>
    /// Set in Start, so it stays null until this component's Start has run.
    /// </summary>
    public static BranchProcessController instance;

    [Header("Temp")]
    public GameObject inGameDebugConsole;

    public ProcessState processState;

    public LogStreamController logStreamController;
    public BranchCutter branchCutter;
    public BranchedLogGenerator logGenerator;
    public BranchProcessSession processSession;

    [Header("BranchedLogSettings")]
    public BranchedLogSettings defaultSettings;

    [Header("Shipping")]
    public ConfigurableJoint waterBarrier;
    public ForceArea converyorBeltForceArea;
    public PhysicMaterial logWaterPhysicsMaterial;
    public int maxLogsCount = 8;
    /// <summary>
    /// Incremented on conveyor enter and decremented on exit, but only for Branch-layer objects
    /// that carry a BranchedLog component.
    /// </summary>
    public int currentLogsCount;

    public WoodTypedStock<BranchedLogItem> branchedLogStock;
    /// <summary>
    /// Filled by each Pick call; RequestLog uses only element 0, for the wood type.
    /// </summary>
    private List<BranchedLogItem> stockPickResult;

    private List<ResourceLackInfo> resourcesLackInfo;
    private Coroutine currentLogRequestCoroutine;

    /// <summary>
    /// While false, CheckProcessSuspendResult refuses suspension unless the stock is empty.
    /// </summary>
    public bool allowProcessSuspention = false;

    [Header("Miscellaneous")]
    public ProcessMiscellaneous processMiscellaneous;
    public ProcessResourcesDrawer.DrawRequest drawRequest;

    /// <summary>
    /// Invoked once per CollectBranch call, whatever count that call passes.
    /// </summary>
    public System.Action OnBranchCollect = null;

    public ProcessMiscellaneous GetMiscellaneous()
    {
        return processMiscellaneous;
    }

    private void Start()
    {
        instance = this;

        Initialize();
    }

    private void Initialize()
    {
        Application.targetFrameRate = 120;

        branchedLogStock = GameData.instance.GetItemStock<WoodTypedStock<BranchedLogItem>>();

        resourcesLackInfo = new List<ResourceLackInfo>();
        // Single entry; GetResourcesLack refreshes index 0 on each call, so this must stay the
        // first item. A targetAmount of 1 means one branched log is enough to start.
        resourcesLackInfo.Add(
            new ResourceLackInfo()
            {
                itemType = ItemType.BRANCHED_LOG,
                currentAmount = branchedLogStock.GetAmount(WoodType.ALL),
                targetAmount = 1
            }); ;

        logGenerator.Initialize();
        logStreamController.Initialize();
        branchCutter.Initialize();

        // Without these handlers currentLogsCount stays zero, and this class would not destroy
        // logs when they leave the belt.
        converyorBeltForceArea.OnColliderEnterAction += OnConveryorBeltEnter;
        converyorBeltForceArea.OnColliderExitAction += OnConveryorBeltExit;
        if (GameData.instance == null)
        {
            Debug.LogError("NoGameControllerObject");
        }

        Game.instance.SetCurrentProcess(this);

        InitializeDrawer();
    }

    public List<ResourceLackInfo> GetResourcesLack()
    {
        resourcesLackInfo[0].currentAmount = branchedLogStock.GetAmount(WoodType.ALL);
        return resourcesLackInfo;
    }

    private void InitializeDrawer()
    {
        // Each drawer entry gets the stock amount of its item type, summed over all wood types, as
        // text before the drawer is initialized.
        for (int i = 0; i < drawRequest.items.Count; i++)
        {
            drawRequest.items[i].value = (GameData.instance.GetItemStock(drawRequest.items[i].itemType).GetAmount(WoodType.ALL)).ToString();
        }

        GameCanvas.instance.tabsController.processTab.resourcesDrawer.Initialize(drawRequest);
    }

    public ProcessStartResult CheckProcessStartResult()
    {
        // A pick is tried only when the stock reports a positive amount; a failed pick returns
        // error even though the stock is not empty.
        if (branchedLogStock.GetAmount(WoodType.ALL) > 0)
        {
            if (branchedLogStock.Pick(1, new WoodTypedItemPickArgs(WoodType.RANDOM, true), out stockPickResult).success == false)
            {
                return new ProcessStartResult(ProcessStartResultType.error);
            }

            return new ProcessStartResult(ProcessStartResultType.success);
        }

        return new ProcessStartResult(ProcessStartResultType.no_resources);
    }

    public ProcessSuspendResult CheckProcessSuspendResult()
    {
        // Example: with the flag false and 3 logs in stock the result is is_running; with 0 logs
        // it is success whatever the flag.
        if (allowProcessSuspention || branchedLogStock.GetAmount(WoodType.ALL) <= 0)
        {
            return new ProcessSuspendResult(ProcessSuspendResultType.success);
        }

        return new ProcessSuspendResult(ProcessSuspendResultType.is_running);
    }

    public ProcessStartResult StartProcess()
    {
        // The check performs the pick, so StartSession runs only after stockPickResult holds a
        // fresh item.
        ProcessStartResult result = CheckProcessStartResult();

        if (result.result == ProcessStartResultType.success)
        {
            StartSession();
        }

        return result;
    }

    public ProcessSuspendResult SuspendProcess()
    {
        ProcessSuspendResult result = CheckProcessSuspendResult();

        Debug.Log(result);

        if (result.result == ProcessSuspendResultType.success)
        {
            processState = ProcessState.blocked;

            // Stopping the pending delayed RequestLog keeps a new log from being requested after
            // suspension.
            if (currentLogRequestCoroutine != null)
            {
                CoroutineManager.instance.StopCoroutine(currentLogRequestCoroutine);
            }

            branchCutter.SuspendProcess();

            GameCanvas.instance.content.OnProcessSuspended();
        }

        return result;
    }

    public ProcessType GetProcessType()
    {
        return ProcessType.CUT_BRANCHED_LOG;
    }

    public ProcessState GetProcessState()
    {
        return ProcessState.blocked;
    }

    private void Update()
    {
        // Keypad0 picks 15 birch items and prints each one's wood type and amount to the console.
        if (Input.GetKeyDown(KeyCode.Keypad0))
        {
            List<BranchedLogItem> items;
            branchedLogStock.Pick(15, new WoodTypedItemPickArgs(WoodType.BIRCH, false), out items);
            for (int i = 0; i < items.Count; i++)
            {
                Debug.Log(items[i].woodType + " " + items[i].amount);
            }
        }
    }

    private void StartSession()
    {
        processState = ProcessState.running;
        processSession = new BranchProcessSession();

        // Suspension is blocked for the first 2 s of a session; after that it is allowed and the
        // suspend button is shown.
        allowProcessSuspention = false;

        CoroutineManager.instance.RunAction(() =>
        {
            allowProcessSuspention = true;
            GameCanvas.instance.content.suspendProcessButton.ShowButton(true, false);
        }, 2f);

        // Immediate request: the wood type comes from the item picked in CheckProcessStartResult.
        RequestLog();
    }

    public void CollectBranch(int count)
    {
        processSession.collectedBranches += count;
        processSession.totalBranches += count;

        // The achievement goes up by 1 per call, not by count.
        AchievementsManager.instance.IncrementAchievement(Achievement.COLLECT_BRANCH, 1);

        if (OnBranchCollect != null)
        {
            OnBranchCollect();
        }
    }

    public void CollectLog(int count)
    {
        // A log collected at t=0 allows suspension from 0 to 2.5 s. The delayed RequestLog also
        // fires at 2.5 s and allows it again from 4.5 s, so suspension is refused between those
        // times.
        allowProcessSuspention = true;

        CoroutineManager.instance.RunAction(() =>
        {
            allowProcessSuspention = false;
        }, 2.5f);

        processSession.collectedLogs += count;
        processSession.totalLogs += count;

        FXManager.instance.AddValuesWithAnimationScreenSpace(ValuesType.EXP, GameData.instance.GetIndustrialProcess(GetProcessType()).expAmountOnComplete, new Vector2(0.5f, 0.5f));

        AchievementsManager.instance.IncrementAchievement(Achievement.COLLECT_LOG, 1);
        AchievementsManager.instance.IncrementAchievement(Achievement.COLLECT_BRANCH, 1);

        ProcessSuspendResult result = CheckProcessSuspendResult();

        // Each collected log triggers a new pick. On an empty stock or a failed pick, the log on
        // the cutter becomes a physics object, the cutter's reference is cleared and the UI
        // suspends the process.
        if (branchedLogStock.GetAmount(WoodType.ALL) > 0)
        {
            if (branchedLogStock.Pick(1, new WoodTypedItemPickArgs(WoodType.RANDOM, true), out stockPickResult).success == false)
            {
                branchCutter.currentLog.TurnToPhysicsLog();
                branchCutter.currentLog = null;

                GameCanvas.instance.content.SuspendProcess();
            }
            else
            {
                RequestLog(true);
            }
        }
        else
        {
            branchCutter.currentLog.TurnToPhysicsLog();
            branchCutter.currentLog = null;

            GameCanvas.instance.content.SuspendProcess();
        }
    }

    public void ShipAllLogs()
    {
        // The barrier's target x goes from 0 to -3 over 1 s, then back to 0 over 1 s after a 2 s
        // delay. The getters return constants, so each tween starts from those values, not from
        // the barrier's current position.
        DOTween.To(() => { return 0f; }, (float x) => waterBarrier.targetPosition = new Vector3(x, 0, 0), -3f, 1f).OnComplete(() =>
        {
            DOTween.To(() => { return -3f; }, (float x) => waterBarrier.targetPosition = new Vector3(x, 0, 0), 0f, 1f).SetDelay(2f);
        });
    }

    public void OnConveryorBeltEnter(Collider c)
    {
        // The water material is put on the collider, and only X and Y rotation is frozen; this
        // replaces any constraints the body had before.
        if (c.gameObject.layer == LayerMask.NameToLayer("Branch") && c.gameObject.GetComponent<BranchedLog>())
        {
            currentLogsCount++;
            Rigidbody rb = c.GetComponent<Rigidbody>();
            c.material = logWaterPhysicsMaterial;
            if (rb != null)
            {
                rb.constraints =
                RigidbodyConstraints.FreezeRotationX |
                RigidbodyConstraints.FreezeRotationY;
            }
        }
    }

    public void OnConveryorBeltExit(Collider c)
    {
        if (c.gameObject.layer == LayerMask.NameToLayer("Branch") && c.gameObject.GetComponent<BranchedLog>())
        {
            currentLogsCount--;
            // The count is decremented before the log's whole GameObject is destroyed.
            Destroy(c.gameObject);
        }
    }

    private void RequestLog(bool delayed = false)
    {
        if (delayed)
        {
            // The delayed request waits 2.5 s and is stored so SuspendProcess can stop it; 2 s
            // after it fires, suspension is allowed again.
            currentLogRequestCoroutine = CoroutineManager.instance.RunAction(() =>
            {
                BranchedLogSettings logSettings = defaultSettings;
                logSettings.woodType = stockPickResult[0].woodType;
                // Integer Random.Range excludes the upper bound, so each log gets 7, 8 or 9
                // branches.
                logSettings.branchesCount = Random.Range(7, 10);
                branchCutter.RequestLog(logSettings);

                CoroutineManager.instance.RunAction(() =>
                {
                    allowProcessSuspention = true;
                }, 2f);
            }, 2.5f);
            return;
        }

        BranchedLogSettings defaultLogSettings = defaultSettings;
        Debug.Log("Stock pick result = " + (stockPickResult == null) + " length = " + stockPickResult.Count);
        Debug.Log("Branched log stock = " + (branchedLogStock == null));
        // Requires stockPickResult to hold at least one item, as in the delayed path.
        defaultLogSettings.woodType = stockPickResult[0].woodType;
        defaultLogSettings.branchesCount = Random.Range(7, 10);
        branchCutter.RequestLog(defaultLogSettings);
    }
}

/// <summary>
/// Per-run tallies, created fresh by StartSession; the shown code adds the same count to the
/// collected and total fields.
/// </summary>
public class BranchProcessSession
{
    public int collectedBranches;
    public int totalBranches;

    public int collectedLogs;
    public int totalLogs;
}
