/*
 * Runs a sawing step as a state machine. StartProcess picks a log from stock and requests it,
 * OnSawLogReceived slides it in, and Update lets the player drag it along targetDir. Releasing
 * near the cut position plays the saw and cuts a piece. Each cut adds short logs to stock, and
 * when the log is used up, another is picked or the process is suspended through the canvas. The
 * state field gates input, while processState is what the IProcessController members report.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SawProcessController : MonoBehaviour, IProcessController
{
    public static SawProcessController instance;

    public SawProcessState state;
    public ProcessState processState;
    public WoodTypedStock<LogItem> logStock;
    public WoodTypedStock<ShortLogItem> shortLogStock;

    private List<ResourceLackInfo> resourcesLackInfo;

    public SawLogStream stream;
    public SawLog currentSawLog;
    public LogMotionSettings ms;

    public Animator sawAnimator;

    private Vector2 prevMousePosition;
    private Vector2 startClickPosition;

    public float currentPos;
    public float currentCutPos;
    public float startClickPos;

    public Vector3 offset;

    public Vector3 position;

    private Vector3 smoothDamp;

    [Header("ProcessSettings")]
    public SawLogSettings defaultSawLogSettings;
    public ProcessResourcesDrawer.DrawRequest drawRequest;

    [Header("Miscellaneous")]
    public ProcessMiscellaneous processMiscellaneous;

    public ProcessMiscellaneous GetMiscellaneous()
    {
        return processMiscellaneous;
    }

    private SawLogSettings cachedSawLogSettings;

    private bool allowProcessSuspention = false;

    private Coroutine currentLogRequestCoroutine;

    private List<LogItem> stockPickResult;
    private List<GameObject> logPiecesList;
    private Tween logTween;
    #region UnityMethods

    private SawLogRequest defaultRequest
    {
        get
        {
            // Builds a new request on every read, so changing one request does not affect the
            // next. The NONE wood type is always replaced in RequestLog.
            return new SawLogRequest()
            {
                sawLogSettings = new SawLogSettings() { woodType = WoodType.NONE},
                onSawLogReceived = OnSawLogReceived
            };
        }
    }

    private void Start()
    {
        SawProcessController.instance = this;
        Initialize();
    }

    private void Initialize()
    {
        // Blocked until StartProcess succeeds, so clicks before then do nothing.
        state = SawProcessState.blocked;

        stream.Initialize();

        if (GameData.instance == null)
        {
            Debug.LogError("NoGameControllerObject");
        }

        // GetItemStock returns the stocks as a base type and they are cast here; a stock of
        // another type throws InvalidCastException.
        logStock = (WoodTypedStock<LogItem>)GameData.instance.GetItemStock(ItemType.LOG);
        shortLogStock = (WoodTypedStock<ShortLogItem>)GameData.instance.GetItemStock(ItemType.SHORT_LOG);


        // A single entry: the process needs one log, and GetResourcesLack refreshes index 0 with
        // the current total.
        resourcesLackInfo = new List<ResourceLackInfo>();
        resourcesLackInfo.Add(new ResourceLackInfo()
        {
            itemType = ItemType.LOG,
            targetAmount = 1,
            currentAmount = logStock.GetAmount(WoodType.ALL)
        });

        Game.instance.SetCurrentProcess(this);

        InitializeDrawer();
    }

    #endregion UnityMethods

    #region IProcessController


    public List<ResourceLackInfo> GetResourcesLack()
    {
        resourcesLackInfo[0].currentAmount = logStock.GetAmount(WoodType.ALL);
        return resourcesLackInfo;
    }

    private void InitializeDrawer()
    {
        for (int i = 0; i < drawRequest.items.Count; i++)
        {
            // Each drawer item shows its stock's total across all wood types as text.
            drawRequest.items[i].value = GameData.instance.GetItemStock(drawRequest.items[i].itemType).GetAmount(WoodType.ALL).ToString();
        }

        GameCanvas.instance.tabsController.processTab.resourcesDrawer.Initialize(drawRequest);
    }
    #endregion IProcessController

    private void Update()
    {
        // A press starts a drag only in none, which is reached after a log has slid in or a cut
        // attempt has ended.
        if(state == SawProcessState.none && Input.GetMouseButtonDown(0))
        {
            state = SawProcessState.moving;
            startClickPosition = Input.mousePosition;
            // The drag is measured from where the press began, so the new position is the position
            // at that moment plus the scaled drag.
            startClickPos = currentPos;
        }
        if(state == SawProcessState.moving)
        {
            Vector2 motion = FUtils.ScreenNormalizedCoord((Vector2)Input.mousePosition - startClickPosition);

            // Also runs on the release frame, before the cut attempt.
            LogMove(motion);

            if (Input.GetMouseButtonUp(0))
            {
                TryCutLog();
            }

        }
    }

    #region Public
    public ProcessType GetProcessType()
    {
        return ProcessType.CUT_LOG;
    }

    public ProcessState GetProcessState()
    {
        return processState;
    }

    public ProcessStartResult CheckProcessStartResult()
    {
        // Three outcomes: no_resources when no log of any wood type is in stock, success when Pick
        // succeeds, and error when it fails.
        ProcessStartResult result = new ProcessStartResult(ProcessStartResultType.no_resources);

        if (logStock.GetAmount(WoodType.ALL) > 0)
        {
            // The picked items stay in stockPickResult, and RequestLog uses the wood type of its
            // first element for the new log.
            if (logStock.Pick(1, new WoodTypedItemPickArgs(WoodType.RANDOM, true), out stockPickResult).success)
            {
                result = new ProcessStartResult(ProcessStartResultType.success);
            }
            else
            {
                result = new ProcessStartResult(ProcessStartResultType.error);
            }
        }

        return result;
    }

    public ProcessSuspendResult CheckProcessSuspendResult()
    {
        ProcessSuspendResult result = new ProcessSuspendResult(ProcessSuspendResultType.success);
        return result;
    }

    public ProcessStartResult StartProcess()
    {
        ProcessStartResult result = CheckProcessStartResult();

        if (result.result == ProcessStartResultType.success)
        {
            state = SawProcessState.none;
            processState = ProcessState.running;

            // The log is requested at once; the suspend button appears only after two seconds.
            RequestLog(false);

            allowProcessSuspention = false;

            CoroutineManager.instance.RunAction(() =>
            {
                allowProcessSuspention = true;
                GameCanvas.instance.content.suspendProcessButton.ShowButton(true, false);
            }, 2);
        }

        return result;
    }

    public ProcessSuspendResult SuspendProcess()
    {
        ProcessSuspendResult result = CheckProcessSuspendResult();

        if(result.result == ProcessSuspendResultType.success)
        {
            state = SawProcessState.blocked;
            processState = ProcessState.blocked;

            // Actions queued through RunAction here, such as the cut finish and the next-log
            // request, and the slide-in or snap tween use currentSawLog, which is destroyed below.
            CoroutineManager.instance.StopAll();
            logTween.Kill();

            if (currentSawLog != null)
            {
                // Only pieces from lastPieceIndex onward are destroyed along with the log.
                for (int i = currentSawLog.lastPieceIndex; i < currentSawLog.pieces.Length; i++)
                {
                    Destroy(currentSawLog.pieces[i].transform.gameObject);
                }

                Destroy(currentSawLog.gameObject);
            }




        }


        return result;
    }

    #endregion Public


    #region HelpMethods
    private void LogMove(Vector2 motion)
    {
        float speedMotion = motion.x * ms.speed;
        // The log may move at most one segment either side of the cut position. With segmentLength
        // 1, currentCutPos 0, startClickPos -1, speed 4 and a drag of 0.3, the result is -1 + 1.2
        // = 0.2, inside [-1, 1].
        currentPos = Mathf.Clamp(startClickPos + speedMotion, currentCutPos - ms.segmentLength, currentCutPos + ms.segmentLength);
        position = stream.spawnAnchor.position + offset + ms.targetDir * currentPos;
        // SmoothDamp keeps its velocity in smoothDamp across frames. The smoothing time is
        // deltaTime times ms.smooth, so it follows the frame time.
        currentSawLog.transform.position = Vector3.SmoothDamp(currentSawLog.transform.position, position, ref smoothDamp, Time.deltaTime * ms.smooth);
    }

    private void OnSawLogReceived(SawLog newLog)
    {
        state = SawProcessState.blocked;

        currentPos = -ms.segmentLength;
        // Offset places the log segmentsCount segments back along targetDir. With segmentLength
        // 0.5 and 4 segments it starts 2 units back, and the tween brings offset to zero over 0.8
        // seconds.
        offset = -ms.targetDir * ms.segmentLength * ms.segmentsCount;

        currentSawLog = newLog;
        currentSawLog.transform.SetParent(stream.spawnAnchor);
        currentSawLog.transform.localRotation = Quaternion.Euler(0, 90, 0);
        currentSawLog.transform.position = stream.spawnAnchor.position + offset + ms.targetDir * currentPos;

        logTween = DOTween.To(() => offset, x =>
        {
            offset = x;
            currentSawLog.transform.position = stream.spawnAnchor.position + x + ms.targetDir * currentPos;
        }, new Vector3(0, 0, 0), 0.8f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            // Input is enabled only once the slide-in finishes.
            state = SawProcessState.none;
        });
    }

    private bool CanGoNext()
    {
        if (logStock.GetAmount(WoodType.ALL) > 0)
        {
            // The first pick asks for RANDOM, but later logs pick with WoodType.ALL. This returns
            // true only when the pick succeeds.
            if (logStock.Pick(1, new WoodTypedItemPickArgs(WoodType.ALL, true), out stockPickResult).success)
            {
                return true;
            }
            else
            {
                return false;

            }
        }
        else
        {
            return false;
        }
    }

    private void OnCutLog()
    {
        Debug.Log("Short Log Stock isNull " + (shortLogStock == null));

        // Each cut resets the log to one segment short and shifts offset one segment along
        // targetDir, so the next uncut segment lines up with the cut position.
        currentPos = -ms.segmentLength;
        currentSawLog.CutLastPiece();
        offset += ms.targetDir * ms.segmentLength;

        // Cutting the last piece adds two short logs, any other cut adds one. After the last
        // piece, one second later another log is requested if one can be picked; otherwise the
        // process is suspended through the canvas.
        if (currentSawLog.length <= 0)
        {
            shortLogStock.Put(2, new WoodTypedItemPutArgs(cachedSawLogSettings.woodType));
            AchievementsManager.instance.IncrementAchievement(Achievement.DO_SAW_LOG, 1);

            CoroutineManager.instance.RunAction(() =>
            {
                var result = CheckProcessSuspendResult();
                if (CanGoNext())
                {
                    state = SawProcessState.none;
                    RequestLog(false);
                }
                else
                {
                    GameCanvas.instance.content.SuspendProcess();
                }
            }, 1);

            // EXP is awarded only for a finished log, shown from the screen-space point (0.5,
            // 0.5).
            FXManager.instance.AddValuesWithAnimationScreenSpace(ValuesType.EXP, GameData.instance.GetIndustrialProcess(GetProcessType()).expAmountOnComplete, new Vector2(0.5f, 0.5f));
        }
        else
        {
            AchievementsManager.instance.IncrementAchievement(Achievement.DO_SAW_LOG, 1);
            shortLogStock.Put(1, new WoodTypedItemPutArgs(cachedSawLogSettings.woodType));
            state = SawProcessState.none;
        }
    }

    private void TryCutLog()
    {
        // The window reaches accuracy times half a segment on either side: accuracy 0.4 and
        // segmentLength 1 give ±0.2, so 0.15 cuts and 0.25 fails.
        if (currentPos > currentCutPos - ms.accuracy * ms.segmentLength * 0.5f && currentPos < currentCutPos + ms.accuracy * ms.segmentLength * 0.5f)
        {
            state = SawProcessState.cutting;

            // On success, the log tweens to position 0 in 0.25 seconds, the saw animation plays,
            // and OnCutLog runs 3.3 seconds later. State stays cutting meanwhile, so Update
            // ignores input.
            logTween = DOTween.To(() => currentPos, x => 
            {
                currentPos = x;
                position = stream.spawnAnchor.position + offset + ms.targetDir * x;
                currentSawLog.transform.position = position;
            }, 0, 0.25f).OnComplete(() => 
            {
                sawAnimator.Play("saw_cut_0");

                CoroutineManager.instance.RunAction(() =>
                 {
                     OnCutLog();
                 }, 3.3f);

            });

            Debug.Log("Success");
        }
        else
        {
            // A miss returns to none, and the player can drag again.
            state = SawProcessState.none;
            Debug.Log("Fail");
        }
    }

    public void RequestLog(bool delayed)
    {
        // The delayed path waits 0.5 seconds and keeps the coroutine handle. Both paths need
        // stockPickResult filled by a successful Pick.
        if (delayed == true)
        {
            currentLogRequestCoroutine = CoroutineManager.instance.RunAction(() =>
             {

                 var newSettings = defaultSawLogSettings;
                 newSettings.woodType = stockPickResult[0].woodType;
                 // Cached so OnCutLog stamps the short logs with this log's wood type.
                 cachedSawLogSettings = newSettings;

                 var request = defaultRequest;
                 request.sawLogSettings = newSettings;
                 stream.RequestLog(request);

             }, 0.5f);
        }
        else
        {
            var newSettings = defaultSawLogSettings;
            newSettings.woodType = stockPickResult[0].woodType;
            cachedSawLogSettings = newSettings;

            var request = defaultRequest;
            request.sawLogSettings = newSettings;
            stream.RequestLog(request);


        }
        
    }

    #endregion HelpMethods

    private void OnDrawGizmos()
    {
        if(stream != null && currentSawLog != null)
        {
            // Green marks stay fixed at the spawn anchor while red ones follow the log, one tick
            // per segment boundary from 0 to segmentsCount. Their offset shows how far the log is
            // from alignment.
            for (int i = 0; i <= ms.segmentsCount; i++)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(stream.spawnAnchor.position - stream.spawnAnchor.right * 0.5f, stream.spawnAnchor.position + stream.spawnAnchor.right * 0.5f);

                Gizmos.DrawLine(stream.spawnAnchor.position + ms.targetDir * i * ms.segmentLength - stream.spawnAnchor.up * 0.5f, stream.spawnAnchor.position + ms.targetDir * i * ms.segmentLength + stream.spawnAnchor.up * 0.5f);

                Gizmos.color = Color.red;

                Gizmos.DrawLine(currentSawLog.transform.position - stream.spawnAnchor.right * 0.5f, currentSawLog.transform.position + stream.spawnAnchor.right * 0.5f);

                Gizmos.DrawLine(currentSawLog.transform.position + ms.targetDir * i * ms.segmentLength - stream.spawnAnchor.up * 0.5f, currentSawLog.transform.position + ms.targetDir * i * ms.segmentLength + stream.spawnAnchor.up * 0.5f);
            }
        }
    }

    /// <summary>
    /// Motion tuning for the log. targetDir is the travel direction; segmentLength and
    /// segmentsCount set the cut spacing and how far back the log starts. accuracy scales the cut
    /// window, speed scales the drag's x after ScreenNormalizedCoord, and smooth scales the
    /// SmoothDamp time.
    /// </summary>
    [System.Serializable]
    public class LogMotionSettings
    {
        public Vector2 minMaxPosition;
        public Vector3 targetDir;
        public int segmentsCount;
        public float segmentLength;
        public float accuracy;
        public float speed;
        public float smooth;
    }
}
