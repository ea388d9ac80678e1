/*
 * Runs the axe-splitting minigame: it takes one short log from stock, asks BilletLogStream to
 * spawn a billet log of that wood type, and lets the player drag to turn the log and release to
 * chop it. The AxeProcessState machine gates input, advanced both by Update and by delayed actions
 * on CoroutineManager. In it, none waits for a press, rotating follows the drag, cutting ignores
 * input until the chop resolves, and picking waits for the player to click the next piece. When
 * every billet is split off, billets go to stock, experience is granted and the next log is
 * requested, or the process is suspended if no short log remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class AxeProcess : MonoBehaviour, IProcessController
{
    /// <summary>
    /// Set in Awake to the most recently woken instance.
    /// </summary>
    public static AxeProcess instance;
    /// <summary>
    /// Input state of the minigame; it stays blocked until StartProcess succeeds, and returns to
    /// blocked after SuspendProcess.
    /// </summary>
    public AxeProcessState state;
    public ProcessState processState;

    public WoodTypedStock<ShortLogItem> shortLogStock;
    public WoodTypedStock<BilletItem> billetStock;
    private List<ResourceLackInfo> resourcesLackInfo;

    public enum AxeProcessState
    {
        blocked,
        none,
        rotating,
        cutting,
        picking
    }

    /// <summary>
    /// Current yaw in degrees of the piece in hand. startClickLogRotation holds its value at the
    /// press, so each drag continues from where the previous one left it.
    /// </summary>
    public float logRotation;
    public float startClickLogRotation;
    public float rotationSpeed;
    Vector2 prevMousePosition;
    Vector2 startClickPosition;

    public BilletLog currentBilletLog;
    public Transform currentBilletLogT;
    public Camera cam;
    public RaycastHit hit;
    public LayerMask logsLayerMask;

    public TrailRenderer trailRenderer;
    public Animator anim;

    public BilletLogStream billetLogStream;

    [Header("ProcessSettings")]
    public ProcessResourcesDrawer.DrawRequest drawRequest;
    public BilletLogSettings defaultBilletSettings;

    [Header("Miscellaneous")]
    public ProcessMiscellaneous processMiscellaneous;

    bool allowProcessSuspention = false;

    public ProcessMiscellaneous GetMiscellaneous()
    {
        return processMiscellaneous;
    }

    private void Awake()
    {
        instance = this;
        Initialize();
    }

    private void Initialize()
    {
        // Input stays off until StartProcess has picked a log.
        state = AxeProcessState.blocked;

        // Persisted count of requested logs; RequestLog uses it to turn tutorial mode on for the
        // first two.
        totalSummonedBilletLogsCount = EncryptedPlayerPrefs.GetInt("totalSummonedBilletLogs", 0);

        // Reused for every spawn; OnLogReceived is the callback BilletLogStream invokes once the
        // log exists.
        defaultRequest = new BilletLogRequest()
        {
            billetLogSettings = new BilletLogSettings() { woodType = WoodType.NONE },
            onBilletLogReceived = OnLogReceived
        };
        shortLogStock = (WoodTypedStock<ShortLogItem>)GameData.instance.GetItemStock(ItemType.SHORT_LOG);
        billetStock = (WoodTypedStock<BilletItem>)GameData.instance.GetItemStock(ItemType.BILLET);

        resourcesLackInfo = new List<ResourceLackInfo>();
        // Single entry: one short log is needed to start. GetResourcesLack refreshes currentAmount
        // on each call.
        resourcesLackInfo.Add(new ResourceLackInfo()
        {
            itemType = ItemType.SHORT_LOG,
            targetAmount = 1,
            currentAmount = shortLogStock.GetAmount(WoodType.ALL)
        }); ;

        Game.instance.SetCurrentProcess(this);
        InitializeDrawer();
    }

    public List<ResourceLackInfo> GetResourcesLack()
    {
        resourcesLackInfo[0].currentAmount = shortLogStock.GetAmount(WoodType.ALL);
        return resourcesLackInfo;
    }


    void InitializeDrawer()
    {
        // Assumes drawRequest has at least two items, in this order: short logs, then billets.
        drawRequest.items[0].value = shortLogStock.GetAmount(WoodType.ALL).ToString();
        drawRequest.items[1].value = billetStock.GetAmount(WoodType.ALL).ToString();

        
        GameCanvas.instance.tabsController.processTab.resourcesDrawer.Initialize(drawRequest);
    }

    // Update is called once per frame
    void Update()
    {
        // These blocks are not exclusive. A press that switches to rotating is also handled by the
        // rotating block in the same frame, with a zero delta.
        if (state == AxeProcessState.none)
        {
            if (Input.GetMouseButtonDown(0))
            {
                state = AxeProcessState.rotating;
                startClickPosition = Input.mousePosition;
                startClickLogRotation = logRotation;
            }
        }

        if (state == AxeProcessState.rotating)
        {
            // The drag is measured from the press point, not frame to frame, and only its
            // horizontal part turns the log.
            Vector2 delta = FUtils.ScreenNormalizedCoord(((Vector2)Input.mousePosition) - startClickPosition);
            RotateLog(delta);

            if (Input.GetMouseButtonUp(0))
            {
                // Release ends the drag and commits the current angle as the chop.
                TryCutLog();
            }
        }

        if (state == AxeProcessState.picking)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Only colliders on logsLayerMask are hit. SetActiveGroup accepts the hit only if
                // its parent is a known group root with more than one billet, so a miss leaves the
                // state at picking.
                if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, logsLayerMask))
                {
                    if (currentBilletLog.SetActiveGroup(hit.collider.transform))
                    {
                        currentBilletLogT = currentBilletLog.activeGroup.root;
                        state = AxeProcessState.none;
                    }
                }
            }
        }
    }

    void RotateLog(Vector2 delta)
    {
        // Example: a start rotation of 30, delta.x of 0.25 and rotationSpeed of 360 give 30 + 90 =
        // 120 degrees.
        logRotation = startClickLogRotation + delta.x * rotationSpeed;
        currentBilletLogT.transform.rotation = Quaternion.Euler(0f, logRotation, 0f);
    }

    void SuccessfullCut()
    {
        // Each piece starts its next drag from zero yaw.
        logRotation = 0f;

        // Zero means every billet is detached from both neighbours, so the log is fully split.
        if (currentBilletLog.GetUncutBilletsCount() == 0)
        {
            FXManager.instance.AddValuesWithAnimationScreenSpace(ValuesType.EXP, GameData.instance.GetIndustrialProcess(GetProcessType()).expAmountOnComplete, new Vector2(0.5f, 0.5f));
            // cachedSawLogSettings holds the settings used for this log, so the billets match the
            // wood type picked from stock.
            billetStock.Put(8, new WoodTypedItemPutArgs(cachedSawLogSettings.woodType));
            AchievementsManager.instance.IncrementAchievement(Achievement.CHOP_SHORTLOG, 1);
            CoroutineManager.instance.RunAction(() =>
            {
                // Takes the next short log from stock; if that fails, the whole process is
                // suspended through the canvas.
                if (CheckProcessStartResult().result == ProcessStartResultType.success)
                {
                    state = AxeProcessState.none;
                    RequestLog();
                }
                else
                {
                    GameCanvas.instance.content.SuspendProcess();
                }
            }, 1f);
        }
        else
        {
            AchievementsManager.instance.IncrementAchievement(Achievement.CHOP_SHORTLOG, 1);
            CoroutineManager.instance.RunAction(() =>
            {
                // Pieces remain, so the player must click which group to chop next.
                state = AxeProcessState.picking;
            }, 0.5f);
        }
    }
    void TryCutLog()
    {
        // While the state is cutting, Update handles no input until a delayed action sets a new
        // state.
        state = AxeProcessState.cutting;
        trailRenderer.enabled = true;
        // CheckCutSuccess only tests the angle. Nothing is split until TryCut runs 0.25 s later,
        // in step with the cut animation.
        if (currentBilletLog.CheckCutSuccess(logRotation, 0f))
        {
            anim.Play("cut_anim_0");
            CoroutineManager.instance.RunAction(() =>
            {
                CoroutineManager.instance.RunAction(() =>
                {
                    trailRenderer.enabled = false;
                }, 0.25f);
                if (currentBilletLog.TryCut(logRotation, 0f))
                {
                    SuccessfullCut();
                }
                else
                {
                    // The angle was accepted but TryCut split nothing; input resumes after 0.5 s.
                    CoroutineManager.instance.RunAction(() =>
                    {
                        state = AxeProcessState.none;
                    }, 0.5f);
                }
            }, 0.25f);
        }
        else
        {
            // Miss: the trail is hidden after 0.5 s and input returns after 1 s.
            anim.Play("cut_fail_0");
            CoroutineManager.instance.RunAction(() =>
            {
                trailRenderer.enabled = false;
            }, 0.5f);
            CoroutineManager.instance.RunAction(() =>
            {
                state = AxeProcessState.none;
            }, 1f);
        }
    }

    /// <summary>
    /// Called synchronously from BilletLogStream.RequestBilletLog; it relies on RequestLog having
    /// set cachedSawLogSettings just before the request.
    /// </summary>
    public void OnLogReceived(BilletLog log)
    {
        currentBilletLog = log;
        currentBilletLog.Initialize(cachedSawLogSettings);
        currentBilletLogT = currentBilletLog.activeGroup.root;
        state = AxeProcessState.none;
    }

    /// <summary>
    /// This is not a pure check. When stock is available, it picks one short log of random wood
    /// type into stockPickResult, which RequestLog reads for the wood type. Returns no_resources on
    /// an empty stock and error if the pick fails.
    /// </summary>
    public ProcessStartResult CheckProcessStartResult()
    {
        if (shortLogStock.GetAmount(WoodType.ALL) > 0)
        {
            ItemPickResult result = shortLogStock.Pick(1, new WoodTypedItemPickArgs(WoodType.RANDOM, true), out stockPickResult);
            if (result.success)
            {
                return new ProcessStartResult(ProcessStartResultType.success);
            }
            else
            {
                return new ProcessStartResult(ProcessStartResultType.error);
            }
        }
        else
        {
            return new ProcessStartResult(ProcessStartResultType.no_resources);
        }
    }

    public ProcessSuspendResult CheckProcessSuspendResult()
    {
        return new ProcessSuspendResult(ProcessSuspendResultType.success);
    }

    Coroutine currentLogRequestCoroutine;

    int totalSummonedBilletLogsCount = 0;

    /// <summary>
    /// Every call counts toward the persisted total and saves it immediately. With delayed set, the
    /// spawn happens 0.5 s later.
    /// </summary>
    public void RequestLog(bool delayed = false)
    {
        totalSummonedBilletLogsCount++;
        EncryptedPlayerPrefs.SetInt("totalSummonedBilletLogs", totalSummonedBilletLogsCount, true);
        EncryptedPlayerPrefs.Save();

        if (delayed)
        {
            currentLogRequestCoroutine = CoroutineManager.instance.RunAction(() =>
            {
                BilletLogSettings _delayedSettings = defaultBilletSettings;
                _delayedSettings.woodType = stockPickResult[0].woodType;
                cachedSawLogSettings = _delayedSettings;
                // Tutorial planes appear only while the counter is 1 or 2, that is, for the first
                // two logs ever requested.
                _delayedSettings.isTutorialMode = totalSummonedBilletLogsCount <= 2;
                BilletLogRequest delayedRequest = defaultRequest;
                delayedRequest.billetLogSettings = _delayedSettings;
                billetLogStream.RequestBilletLog(delayedRequest);
            }, 0.5f);
        }
        else
        {
            // BilletLogSettings and BilletLogRequest are classes, so these assignments share
            // defaultBilletSettings and defaultRequest instead of copying them. The wood type and
            // tutorial flag written here stay on those shared objects until the next request.
            BilletLogSettings _settings = defaultBilletSettings;
            _settings.woodType = stockPickResult[0].woodType;
            cachedSawLogSettings = _settings;
            _settings.isTutorialMode = totalSummonedBilletLogsCount <= 2;
            BilletLogRequest request = defaultRequest;
            request.billetLogSettings = _settings;
            billetLogStream.RequestBilletLog(request);
        }
    }

    List<ShortLogItem> stockPickResult;
    BilletLogSettings cachedSawLogSettings;

    BilletLogRequest defaultRequest;

    public ProcessType GetProcessType()
    {
        return ProcessType.CUT_SHORT_LOG;
    }

    public ProcessState GetProcessState()
    {
        return processState;
    }

    /// <summary>
    /// Only a success changes state; other results are just returned to the caller.
    /// </summary>
    public ProcessStartResult StartProcess()
    {
        ProcessStartResult result = CheckProcessStartResult();

        switch (result.result)
        {
            case ProcessStartResultType.success:
                state = AxeProcessState.none;
                processState = ProcessState.running;
                RequestLog();
                allowProcessSuspention = false;
                // The suspend button appears only 2 s after a successful start.
                CoroutineManager.instance.RunAction(() =>
                {
                    allowProcessSuspention = true;
                    GameCanvas.instance.content.suspendProcessButton.ShowButton(true);
                    
                }, 2f);

                break;
        }


        return result;
    }
    /// <summary>
    /// Blocks both input and process state and calls CoroutineManager.StopAll. It then destroys the
    /// root of the piece currently in hand.
    /// </summary>
    public ProcessSuspendResult SuspendProcess()
    {
        ProcessSuspendResult result = CheckProcessSuspendResult();

        if (result.result == ProcessSuspendResultType.success)
        {
            state = AxeProcessState.blocked;
            processState = ProcessState.blocked;

            CoroutineManager.instance.StopAll();
            if (currentBilletLog != null)
            {
                if (currentBilletLogT != null)
                {
                    Destroy(currentBilletLogT.gameObject);
                }
            }
        }

        return result;
    }
}
