/*
 * Runs the debarking minigame. A log taken from the log stock rides on a handle along a fixed path
 * while the player times taps on a turning ring to build up speed, and each finished log becomes
 * one debarked log in stock. StartProcess picks the log, and StartProcessInternal resets the ring
 * and spawns it. From then on, Update drives the ring every frame and pushes one progress value
 * forward once enough speed is built. Progress maps to a stage and to the positions of two
 * handles; at the end the log is dropped and rewarded, and progress runs back to zero before the
 * next log spawns.
 */
using System.Collections.Generic;
using System.Linq;
using Lean.Common;
using Lean.Touch;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using UnityEngine.UI;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

public class DebarkingProcess : MonoBehaviour, IProcessController
{
    /// <summary>
    /// UpdateProgress casts a key-point segment index plus two to these values, so move_handle_0,
    /// move_both_handles and stop_handle_1 must stay in this order right after get_log.
    /// </summary>
    public enum DebarkingProcessStage
    {
        none,
        get_log,
        move_handle_0,
        move_both_handles,
        stop_handle_1,
        stop_handle_0
    }

    [System.Serializable]
    public struct DebarkingWoodConfiguration
    {
        public WoodType woodType;
        public DebarkingLog debarkingLogPrefab;
    }

    [Header("Process")]
    public ProcessState processState;
    public DebarkingProcessStage processStage;
    public ProcessMiscellaneous processMiscellaneous;

    public ProcessResourcesDrawer.DrawRequest drawRequest;

    public WoodTypedStock<LogItem> logStock;
    public WoodTypedStock<DebarkedLog> debarkedLogStock;    

    /// <summary>
    /// A single entry asking for one log; GetResourcesLack refreshes its current amount on each
    /// call.
    /// </summary>
    private List<ResourceLackInfo> resourcesLackInfo;
    /// <summary>
    /// Result of the latest one-log pick; the wood type of its first item chooses the log prefab
    /// and the kind of debarked log put in stock.
    /// </summary>
    private List<LogItem> logStockPickResult;

    [Header("Objects")]
    public MeshRenderer logMaskRenderer;

    public DebarkingWoodConfiguration[] configs;
    public DebarkingWoodConfiguration currentConfiguration;
    public Transform handle0;
    public Transform handle1;
    public Transform logSpawnAnchor;

    public Transform[] handle0Points;
    public Transform[] handle1Points;

    public DebarkingLog currentLog;

    [Header("Progress")]
    [Range(0, 1f)] public float progress;
    public float progressSpeed = 0.5f;
    /// <summary>
    /// Four ascending progress values built from handle0's path points, splitting 0..1 into the
    /// three moving stages.
    /// </summary>
    public float[] progressKeyPoints;

    [Header("Blades")]
    public Transform bladesRoot;
    public AnimationCurve bladesRotationSpeedCurve;
    public Vector2 mMBladesSpeed;

    /// <summary>
    /// Net hits needed to go from zero to full speed; each hit or miss shifts speedGainProgress by
    /// its reciprocal, 0.2 with the default 5.
    /// </summary>
    public int speedGainStagesCount = 5;
    public float bladesCurrentSpeed;
    public float speedGainProgress;

    public float pointSpeed;
    public Vector2 mMPointSpeed;

    public float hitAngle;
    public Vector2 mMHitAngle;

    public float pointAngle;
    /// <summary>
    /// Extra degrees of tolerance on each side of the hit zone, also drawn as the width of the
    /// pointer arc.
    /// </summary>
    public float hitAllowedThreshold;

    [Header("Ring")]
    public RectTransform pointAngleRect;
    public Image pointAngleImage;
    public RectTransform hitAngleRect;
    public Image hitAngleImage;
    public RectTransform ringRootRect;

    [Header("Effects")]
    public GameObject debarkingMaskPlane;

    /// <summary>
    /// Lap flags: pointEnteredHit marks being inside the hit zone, alreadyHited that this lap's tap
    /// is spent, hitIsSuccessfull that it landed in the zone, and passedCenter that the pointer has
    /// gone half a lap, which arms tapping.
    /// </summary>
    public bool pointEnteredHit;
    public bool alreadyHited;
    public bool hitIsSuccessfull;
    public bool passedCenter;
    /// <summary>
    /// Makes OnCompleteLog run once per finished log while progress runs back down.
    /// </summary>
    private bool startedReturning;

    /// <summary>
    /// Kept after currentLog is cleared, so the dropped log can be destroyed on the next spawn or
    /// when a suspend rewind ends.
    /// </summary>
    private GameObject lastLogGameObject;

    private float totalPathDst;

    private float bladesSpeedSmoothDamp;

    private Vector3 debarkingMaskPlaneStartPos;
    private Tween rewindTween;
    
    private void Awake()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Stored so a suspend rewind can put the mask plane back after it was parented to a log.
        debarkingMaskPlaneStartPos = debarkingMaskPlane.transform.position;

        ConfigureProgressPoints();

        logStock = GameData.instance.GetItemStock<WoodTypedStock<LogItem>>();
        debarkedLogStock = GameData.instance.GetItemStock<WoodTypedStock<DebarkedLog>>();

        resourcesLackInfo = new List<ResourceLackInfo>();
        resourcesLackInfo.Add(new ResourceLackInfo { itemType = ItemType.LOG, targetAmount = 1, currentAmount = logStock.GetAmount(WoodType.ALL) });

        Game.instance.SetCurrentProcess(this);
        SwipeInput.instance.onSwipe += OnSwipe;
        InitializeDrawer();
    }

    private void StartProcessInternal()
    {
        // A rewind still running from a suspension ends now, so it puts the mask plane back and
        // removes the old log before the new one comes.
        rewindTween.Kill(true);

        // All three start true, so the pointer's first pass out of the hit zone at angle 0 only
        // resets the lap instead of counting as a miss, and taps are ignored until then.
        alreadyHited = true;
        pointEnteredHit = true;
        hitIsSuccessfull = true;
        passedCenter = false;
        startedReturning = false;

        pointAngle = 0;
        speedGainProgress = 0f;

        // With speed gain at zero these take the low end of each range.
        pointSpeed = Mathf.Lerp(mMPointSpeed.x, mMPointSpeed.y, speedGainProgress);
        hitAngle = Mathf.Lerp(mMHitAngle.x, mMHitAngle.y, speedGainProgress);

        ringRootRect.localScale = new Vector3(0f, 0f, 0f);
        ringRootRect.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack);

        SpawnNewLog();
    }

    public List<ResourceLackInfo> GetResourcesLack()
    {
        resourcesLackInfo[0].currentAmount = logStock.GetAmount(WoodType.ALL);
        return resourcesLackInfo;
    }

    private void InitializeDrawer()
    {
        // Item 0 shows the log count and item 1 the debarked log count, as read at initialization.
        drawRequest.items[0].value = logStock.GetAmount().ToString();
        drawRequest.items[1].value = debarkedLogStock.GetAmount().ToString();

        GameCanvas.instance.tabsController.processTab.resourcesDrawer.Initialize(drawRequest);
    }

    public ProcessMiscellaneous GetMiscellaneous()
    {
        return processMiscellaneous;
    }

    public ProcessType GetProcessType()
    {
        return ProcessType.DEBARKING;
    }

    public ProcessState GetProcessState()
    {
        return processState;
    }

    public ProcessStartResult CheckProcessStartResult()
    {
        if (logStock.GetAmount(WoodType.ALL) > 0)
        {
            // The pick's side effect matters: it leaves the chosen log in logStockPickResult for
            // SpawnNewLog and for the put in OnCompleteLog. A failed pick with a positive amount
            // reports an error, not a lack of resources.
            if (logStock.Pick(1, new WoodTypedItemPickArgs(WoodType.ALL), out logStockPickResult).success)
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

    public ProcessStartResult StartProcess()
    {
        ProcessStartResult startResult= CheckProcessStartResult();

        if (startResult.result == ProcessStartResultType.success)
        {
            processState = ProcessState.running;
            StartProcessInternal();

            // The suspend button is shown 2 seconds after a successful start.
            CoroutineManager.instance.RunAction(() => { GameCanvas.instance.content.suspendProcessButton.ShowButton(true); }, 2f);
        }
        return startResult;
    }

    public ProcessSuspendResult SuspendProcess()
    {
        ProcessSuspendResult suspendResult = CheckProcessSuspendResult();

        if (suspendResult.result == ProcessSuspendResultType.success)
        {
            processState = ProcessState.blocked;
            CoroutineManager.instance.StopAll();

            if (currentLog != null)
            {
                // The mask plane is attached to the log so it moves along with the log while
                // progress rewinds.
                debarkingMaskPlane.transform.SetParent(currentLog.transform);
            }

            var scaleTweener = ringRootRect.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InBack);
            // Progress tweens to zero over three seconds per unit, e.g. 1.5 s from 0.5. While
            // blocked, Update doesn't push it forward but keeps the handles following it. When the
            // tween completes, the plane goes back to its stored position and the log object is
            // destroyed.
            rewindTween = DOTween.To(() => progress, x => progress = x, 0, 3 * progress).OnComplete(() =>
            {
                debarkingMaskPlane.transform.SetParent(null);
                debarkingMaskPlane.transform.position = debarkingMaskPlaneStartPos;

                if (lastLogGameObject != null)
                {
                    Destroy(lastLogGameObject);
                }
            });
        }
        return suspendResult;
    }

    private void Update()
    {
        TickCircle();

        // Each frame the blades turn about local Y by the smoothed speed that TickCircle computes.
        bladesRoot.localRotation *= Quaternion.Euler(0f, bladesCurrentSpeed * Time.deltaTime * 100, 0f);

        if (processStage == DebarkingProcessStage.stop_handle_0)
        {
            if (!startedReturning)
            {
                startedReturning = true;
                // Runs on the first frame of the final stage only, to drop and reward the log.
                OnCompleteLog();
            }

            if (progress <= 0f)
            {
                // At zero the stage becomes get_log, which leaves this branch; on the next frame
                // UpdateProgress maps progress 0 to move_handle_0.
                processStage = DebarkingProcessStage.get_log;
                progress = 0f;

                if (startedReturning)
                {
                    startedReturning = false;
                    // A suspended process spawns no log; its next pick comes with the next start.
                    if (processState == ProcessState.running)
                    {
                        OnReturn();
                    }
                }
            }
            else
            {
                // Returning at 0.3 per second takes about 3.3 s from 1. That is longer than the
                // 0.5 s delay after which OnCompleteLog picks the log that OnReturn spawns.
                progress -= Time.deltaTime * 0.3f;
                // The observing variant leaves processStage at stop_handle_0, so this branch keeps
                // running until progress reaches zero.
                UpdateProgressObserving();
            }
        }
        else
        {
            // The log advances only from half speed upward, and only while running; with 5 stages
            // that takes three net successful hits from 0 (0.2 and 0.4 are too low).
            if (processState == ProcessState.running && speedGainProgress >= 0.5f)
            {
                // This equals 2 × speedGainProgress squared: 0.5 gives 0.5, 0.6 gives 0.72, and 1
                // gives 2. During stop_handle_1 it drops to a fifth.
                float multiplier = Mathf.Pow(speedGainProgress * 2, 2) / 2;
                switch (processStage)
                {
                    case DebarkingProcessStage.stop_handle_1:
                        multiplier *= 0.2f;
                        break;
                }

                // The clamp at 1 is what ends a log: 1 is not below the last key point, so
                // UpdateProgress then sets stop_handle_0.
                progress = Mathf.Clamp01(progress + Time.deltaTime * progressSpeed * multiplier);
            }

            UpdateProgress();
        }
    }

    /// <summary>
    /// Same pick as CheckProcessStartResult; on success it overwrites logStockPickResult with the
    /// next log to spawn.
    /// </summary>
    bool CanGoNext()
    {
        if (logStock.GetAmount(WoodType.ALL) > 0)
        {
            if (logStock.Pick(1, new WoodTypedItemPickArgs(WoodType.ALL), out logStockPickResult).success)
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

    private void OnCompleteLog()
    {
        // The finished log leaves handle0 and gets a Rigidbody so physics takes over;
        // lastLogGameObject still refers to it.
        currentLog.transform.SetParent(null);
        currentLog.gameObject.AddComponent<Rigidbody>();
        currentLog = null;

        FXManager.instance.AddValuesWithAnimationScreenSpace(ValuesType.EXP, GameData.instance.GetIndustrialProcess(GetProcessType()).expAmountOnComplete, new Vector2(0.5f, 0.5f));

        // Uses the wood type of this log's pick, which is still in logStockPickResult until the
        // delayed CanGoNext below replaces it.
        debarkedLogStock.Put(1, new WoodTypedItemPutArgs(logStockPickResult[0].woodType));

        // After half a second the next log is picked; if none can be picked, the process is
        // suspended through the game canvas.
        CoroutineManager.instance.RunAction(() =>
        {
            var processSuspendResult = CheckProcessSuspendResult();

            if (CanGoNext() == true)
            {
            }
            else
            {
                GameCanvas.instance.content.SuspendProcess();
            }
        }, 0.5f);
    }

    private void OnReturn()
    {
        SpawnNewLog();
    }

    private void SpawnNewLog()
    {
        if (lastLogGameObject != null)
        {
            Destroy(lastLogGameObject);
        }

        currentConfiguration = configs.ToList().Find(x => x.woodType == logStockPickResult[0].woodType);

        currentLog = Instantiate(currentConfiguration.debarkingLogPrefab, logSpawnAnchor.position, logSpawnAnchor.rotation);
        // Parented to handle0, the log follows the handle as UpdateProgress moves it.
        currentLog.transform.SetParent(handle0);
        currentLog.maskController.plane = debarkingMaskPlane;
        lastLogGameObject = currentLog.gameObject;
    }

    private void TickCircle()
    {        
        // A release counts once per lap and only after the pointer has gone halfway round: inside
        // the hit zone it is a success, outside it is a false start.
        if (Input.GetMouseButtonUp(0) && !alreadyHited && passedCenter)
        {
            if(pointEnteredHit)
            {
                OnSuccessfulHit();
            }
            else
            {
                OnFalseStartHit();
            }
        }

        // The pointer angle only decreases, by ten times pointSpeed degrees per second.
        pointAngle -= pointSpeed * Time.deltaTime * 10;

        // The magnitude within the current lap is the distance travelled from zero; e.g. -200
        // gives 200, which is past 180 and arms tapping.
        float positivePointAngle = (pointAngle % 360) < 0 ? -(pointAngle % 360) : (pointAngle % 360);
        if(!passedCenter && positivePointAngle >= 180f)
        {
            passedCenter = true;
        }

        // Leaving the zone closes the lap: with no tap since passing center it is a miss, and
        // after a success or a false start the flags are just cleared.
        if(pointEnteredHit)
        {
            if (PointIsInHit() == true)
            {

            }
            else
            {
                if (!hitIsSuccessfull && passedCenter && !alreadyHited)
                {
                    OnLooseHit();
                }
                else
                {
                    alreadyHited = false;
                    hitIsSuccessfull = false;
                    pointEnteredHit = false;
                    passedCenter = false;
                }
            }
        }
        else
        {
            if(PointIsInHit() == true)
            {
                pointEnteredHit = true;
            }
        }

        // Blade speed eases over about one second toward the curve value at speedGainProgress,
        // times the blade speed range interpolated by the same amount.
        bladesCurrentSpeed = Mathf.SmoothDamp(bladesCurrentSpeed, bladesRotationSpeedCurve.Evaluate(speedGainProgress) * Mathf.Lerp(mMBladesSpeed.x, mMBladesSpeed.y, speedGainProgress), ref bladesSpeedSmoothDamp, 1f);

        // Each ring image fills an arc whose width in degrees is its angle value, turned by half
        // that width; the pointer arc also follows pointAngle.
        hitAngleRect.localRotation = Quaternion.Euler(0f, 0f, hitAngle * 0.5f);
        hitAngleImage.fillAmount = hitAngle / 360f;

        pointAngleRect.localRotation = Quaternion.Euler(0f, 0f, pointAngle + hitAllowedThreshold * .5f);
        pointAngleImage.fillAmount = hitAllowedThreshold / 360f;
    }

    /// <summary>
    /// A lap passed without a tap loses one speed stage and clears the lap flags.
    /// </summary>
    private void OnLooseHit()
    {
        alreadyHited = false;
        hitIsSuccessfull = false;
        pointEnteredHit = false;
        passedCenter = false;

        speedGainProgress = Mathf.Clamp(speedGainProgress - 1f / speedGainStagesCount, 0f, 1f);
        pointSpeed = Mathf.Lerp(mMPointSpeed.x, mMPointSpeed.y, speedGainProgress);
        hitAngle = Mathf.Lerp(mMHitAngle.x, mMHitAngle.y, speedGainProgress);
    }

    /// <summary>
    /// A tap outside the zone loses one stage; alreadyHited stays true, so the rest of the lap
    /// neither counts a miss nor takes another tap.
    /// </summary>
    private void OnFalseStartHit()
    {
        alreadyHited = true;
        hitIsSuccessfull = false;

        speedGainProgress = Mathf.Clamp(speedGainProgress - 1f / speedGainStagesCount, 0f, 1f);

        pointSpeed = Mathf.Lerp(mMPointSpeed.x, mMPointSpeed.y, speedGainProgress);
        hitAngle = Mathf.Lerp(mMHitAngle.x, mMHitAngle.y, speedGainProgress);
    }

    /// <summary>
    /// A tap in the zone gains one stage, e.g. 0.4 to 0.6 with 5 stages, moving pointer speed and
    /// hit angle along their ranges.
    /// </summary>
    private void OnSuccessfulHit()
    {
        alreadyHited = true;
        hitIsSuccessfull = true;

        speedGainProgress = Mathf.Clamp(speedGainProgress + 1f / speedGainStagesCount, 0f, 1f);
        pointSpeed = Mathf.Lerp(mMPointSpeed.x, mMPointSpeed.y, speedGainProgress);
        hitAngle = Mathf.Lerp(mMHitAngle.x, mMHitAngle.y, speedGainProgress);
    }

    /// <summary>
    /// The angle is wrapped into 0..360 and tested against a zone centered on 0 with half-width
    /// hitAngle/2 plus the threshold. With hitAngle 40 and threshold 5 it covers 0..25 and
    /// 335..360, so -30 wraps to 330 and is out, while -340 wraps to 20 and is in.
    /// </summary>
    private bool PointIsInHit()
    {
        float positivePointAngle = (pointAngle % 360) < 0 ? (pointAngle % 360) + 360 : (pointAngle % 360);
        return positivePointAngle <= (hitAngle * 0.5f) + hitAllowedThreshold || positivePointAngle >= 360 - (hitAngle * 0.5f) - hitAllowedThreshold;
    }

    /// <summary>
    /// Key points are fractions of the straight distance from handle0's first point to its last;
    /// e.g. points on a line at 0, 2, 6 and 10 units give 0, 0.2, 0.6 and 1. Because handle0 is
    /// lerped along that same line, the fractions match its points only when they lie on it in
    /// order.
    /// </summary>
    private void ConfigureProgressPoints()
    {
        totalPathDst = Vector3.Distance(handle0Points[0].position, handle0Points[3].position);
        progressKeyPoints = new float[4];

        float sum = 0f;

        progressKeyPoints[0] = sum;
        progressKeyPoints[1] = sum + Vector3.Distance(handle0Points[0].position, handle0Points[1].position) / totalPathDst;
        sum += Vector3.Distance(handle0Points[0].position, handle0Points[1].position) / totalPathDst;

        progressKeyPoints[2] = sum + Vector3.Distance(handle0Points[1].position, handle0Points[2].position) / totalPathDst;
        sum += Vector3.Distance(handle0Points[2].position, handle0Points[3].position) / totalPathDst;

        progressKeyPoints[3] = 1f;
    }

    /// <summary>
    /// Sets the stage from the segment holding progress, and stop_handle_0 at or past the last key
    /// point. handle1 waits at its first point, moves with the middle segment's local fraction (0.5
    /// at progress 0.4 with keys 0.2 and 0.6), then rests at its second point; in stop_handle_0 it
    /// isn't moved.
    /// </summary>
    private void UpdateProgress()
    {
        bool hasStageSet = false;

        for(int i=0; i<progressKeyPoints.Length-1; i++)
        {
            if(progress >= progressKeyPoints[i] && progress < progressKeyPoints[i+1])
            {
                processStage = (DebarkingProcessStage)(i+2);
                hasStageSet = true;
                break;
            }
        }

        if (!hasStageSet)
        {
            processStage = DebarkingProcessStage.stop_handle_0;
        }

        handle0.position = Vector3.Lerp(handle0Points[0].position, handle0Points[3].position, progress);

        if (processStage == DebarkingProcessStage.move_handle_0)
        {
            handle1.position = handle1Points[0].position;
        }
        else if(processStage == DebarkingProcessStage.move_both_handles)
        {
            handle1.position = Vector3.Lerp(handle1Points[0].position, handle1Points[1].position, (progress - progressKeyPoints[1]) / (progressKeyPoints[2] - progressKeyPoints[1]));
        }
        else if(processStage == DebarkingProcessStage.stop_handle_1)
        {
            handle1.position = handle1Points[1].position;
        }
    }

    /// <summary>
    /// Same mapping as UpdateProgress but into a local stage, so processStage stays unchanged while
    /// the log returns.
    /// </summary>
    private void UpdateProgressObserving()
    {
        DebarkingProcessStage tempStage = DebarkingProcessStage.none;
        bool hasStageSet = false;

        for (int i = 0; i < progressKeyPoints.Length - 1; i++)
        {
            if (progress >= progressKeyPoints[i] && progress < progressKeyPoints[i + 1])
            {
                tempStage = (DebarkingProcessStage)(i + 2);

                hasStageSet = true;
                break;
            }
        }

        if (!hasStageSet)
        {
            tempStage = DebarkingProcessStage.stop_handle_0;
        }

        handle0.position = Vector3.Lerp(handle0Points[0].position, handle0Points[3].position, progress);

        if (tempStage == DebarkingProcessStage.move_handle_0)
        {
            handle1.position = handle1Points[0].position;
        }
        else if (tempStage == DebarkingProcessStage.move_both_handles)
        {
            handle1.position = Vector3.Lerp(handle1Points[0].position, handle1Points[1].position, (progress - progressKeyPoints[1]) / (progressKeyPoints[2] - progressKeyPoints[1]));
        }
        else if (tempStage == DebarkingProcessStage.stop_handle_1)
        {
            handle1.position = handle1Points[1].position;
        }
    }

    private void OnSwipe(SwipeAction swipe)
    {
        if(swipe.direction == SwipeDirection.Left)
        {
            Debug.Log("Swipe");

            // Needs four net hits with 5 stages (0.8); each left swipe then tweens progress up by
            // 0.05 over one second.
            if(speedGainProgress >= 0.7f)
            {
                DOTween.To(() => progress, x => progress = x, progress + 0.05f, 1f);
            }
        }
    }

    private void OnDestroy()
    {
        SwipeInput.instance.onSwipe -= OnSwipe;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // In the editor, a red sphere marks where handle0 sits for the current progress.
        Gizmos.DrawSphere(Vector3.Lerp(handle0Points[0].position, handle0Points[3].position, progress), 0.5f);
    }
}
