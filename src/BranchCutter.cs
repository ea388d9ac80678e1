/*
 * Drives a branch-trimming step. A log arrives from LogStreamController through RequestLog, and
 * while the state is cutting, Update spins it and turns mouse drags into CutHandler strokes.
 * CutHandler raycasts each stroke against branch colliders and reports hits through the callback
 * stored in a shared BranchCutterInfo; BranchCutter answers by damaging the branch and adding
 * items to stock. When no branch has health left, the log is counted, handed to physics after a
 * delay, and its branches are kept up to a cap. Initialize must run before any stroke, since
 * CutHandler reads its camera, masks and line renderer from the info built there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BranchCutter : MonoBehaviour
{
    public BranchCutterState state;

    [Header("LogsStream")]
    public LogStreamController logStreamController;
    [Header("CutSettings")]
    public CutHandler cutHandler;
    public Camera camera;

    public Vector3 logRotationAngle;
    public BranchedLog currentLog;
    public LineRenderer lineRenderer;

    /// <summary>
    /// Most branch GameObjects kept from finished logs; beyond this count the oldest are destroyed.
    /// </summary>
    public int maxBranchesCount = 40;

    public LayerMask cameraPlaneMask;
    public LayerMask branchMask;

    public BranchCutterInfo branchCutterInfo;

    private Queue<GameObject> cachedBranches;
    /// <summary>
    /// Settings from the last RequestLog; its wood type labels every branch and log item added to
    /// stock.
    /// </summary>
    private BranchedLogSettings cachedLogSettings;
    public void Initialize()
    {
        state = BranchCutterState.waiting;

        cachedBranches = new Queue<GameObject>();

        branchCutterInfo = new BranchCutterInfo()
        {
            targetCamera = camera,
            targetLineRenderer = lineRenderer,
            onBranchCutEvent = OnBranchCutEvent,
            cameraPlaneMask = cameraPlaneMask,
            branchMask = branchMask,
        };
        cutHandler.Initialize(branchCutterInfo);
    }

    private void Update()
    {
        if (state == BranchCutterState.cutting)
        {
            // Because of the else-if chain, a press frame only starts the stroke and a release
            // frame only ends it. StepCutLine runs on the frames between while isCutting holds,
            // and isCutting turns false if the stroke ends early for length.
            if (Input.GetMouseButtonDown(0))
            {
                cutHandler.StartCutLine();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                cutHandler.EndCutLine();
            }
            else if(Input.GetMouseButton(0) && cutHandler.isCutting)
            {
                cutHandler.StepCutLine();
            }


            if (currentLog != null)
            {
                // Multiplying on the right rotates about the log's own axes. logRotationAngle is
                // in degrees per second, so (0,0,90) gives a quarter turn each second at any frame
                // rate.
                currentLog.rootT.rotation *= Quaternion.Euler(logRotationAngle * Time.deltaTime);
                logStreamController.StepLogRotators(currentLog.rootT.rotation);
            }
        }
        
    }

    #region HelpMethods
    public void OnBranchCutEvent(BranchCutEventArgs e)
    {
            // Reads the collider from the branchHit that CutHandler wrote into the shared info
            // just before invoking this. GetBranchDamage is false for colliders of other objects
            // and for branches already at zero health, so those neither pay out nor count toward
            // penetration.
            if (currentLog.GetBranchDamage(branchCutterInfo.branchHit.collider, e.cutHandler.damage))
            {
                BranchProcessController.instance.CollectBranch(1);

                var stock = GameData.instance.GetItemStock<WoodTypedStock<BranchItem>>();

                stock.Put(1, new WoodTypedItemPutArgs(cachedLogSettings.woodType));

                e.cutHandler.currentHitedBranchesCount++;

                if(currentLog.GetAliveBranchesCount() == 0)          
                {
                    OnLogFinished();
                }
            }  
    }

    public void OnLogFinished()
    {
        state = BranchCutterState.waiting;

        var stock = GameData.instance.GetItemStock<WoodTypedStock<LogItem>>();
        stock.Put(1, new WoodTypedItemPutArgs(cachedLogSettings.woodType));

        cutHandler.EndCutLine();

        // The finished log turns to physics after a delay of 1, unless SuspendProcess or
        // CollectLog has already done so in the meantime.
        BranchedLog finishedLog = currentLog;
        // Captured in a local so the delayed action still targets this log after currentLog is
        // replaced by the next one.
        CoroutineManager.instance.RunAction(() =>
        {
            if (finishedLog != null && finishedLog.logState != LogState.physics)
            {
                finishedLog.TurnToPhysicsLog();
            }
        }, 1);

        for (int i = 0; i < currentLog.branches.Length; i++) 
        {
            cachedBranches.Enqueue(currentLog.branches[i].gameObject);
        }

        // Trims the queue back to the cap, oldest first. With a cap of 40, 30 kept and 15 added
        // gives 45, so the loop runs for i = 40..44 and destroys the 5 oldest.
        int currentBranchesCount = cachedBranches.Count;
        if(currentBranchesCount > maxBranchesCount)
        {
            for (int i = maxBranchesCount; i < currentBranchesCount; i++)
            {
                Destroy(cachedBranches.Dequeue());
            }
        }

        BranchProcessController.instance.CollectLog(1);
    }

    public void SuspendProcess()
    {
        Debug.LogWarning("Suspend process");
        state = BranchCutterState.none;
        logStreamController.SuspendProcess();


        if(currentLog != null)
        {
            if(currentLog.logState == LogState.none || currentLog.logState == LogState.branch_removal)
            {
                for (int i = 0; i < currentLog.branches.Length; i++)
                {
                    for (int j = 0; j < currentLog.branches[i].colliders.Length; j++)
                    {
                        Destroy(currentLog.branches[i].colliders[j]);
                    }
                    // Under the log's own transform, the branches travel with it once
                    // TurnToPhysicsLog detaches it and adds a Rigidbody.
                    currentLog.branches[i].transform.SetParent(currentLog.transform);
                }

                currentLog.TurnToPhysicsLog();
                currentLog = null;
            }
        }
    }

    public void RequestLog(BranchedLogSettings _logSettings)
    {
        cachedLogSettings = _logSettings;
        logStreamController.RequestLog(new BranchedLogRequest()
        {
            onLogReceived = OnLogReceived,
            logSettings = _logSettings
        });
    }

    public void OnLogReceived(BranchedLog log)
    {
        currentLog = log;
        state = BranchCutterState.cutting;

        currentLog.logState = LogState.branch_removal;
    }
    #endregion HelpMethods
}

/// <summary>
/// Context shared by BranchCutter and CutHandler. CutHandler's raycasts fill both RaycastHit fields
/// through out parameters, and the cut callback reads them back.
/// </summary>
public class BranchCutterInfo
{
    public Camera targetCamera;

    public RaycastHit cameraPlaneHit;
    public RaycastHit branchHit;

    public LayerMask cameraPlaneMask;
    public LayerMask branchMask;

    public LineRenderer targetLineRenderer;

    public Action<BranchCutEventArgs> onBranchCutEvent;
}

/// <summary>
/// Tracks one mouse stroke at a time. A fixed-size history of points draws the trail, and each
/// frame may report one branch hit, limited by penetration and a minimum per-frame speed.
/// </summary>
[System.Serializable]
public class CutHandler
{
    private BranchCutterInfo info;

    /// <summary>
    /// Length of both point histories and of the line. StepCutLine indexes pointsCount - 2, so it
    /// must be at least 2.
    /// </summary>
    public int pointsCount;
    /// <summary>
    /// Longest stroke in pixels, set in Initialize as a fraction of screen width: 1080 wide at 0.5
    /// gives 540.
    /// </summary>
    private float maxLength;
    public int damage;
    public int penetration;
    public float screenWidthPercent;
    /// <summary>
    /// Minimum mouse movement in pixels per frame, not per second, for a frame to raycast for
    /// branches.
    /// </summary>
    public float branchCutVelocityThreshold;

    private Vector2[] mousePositions;
    private Vector3[] worldPositions;

    [HideInInspector]
    public int currentHitedBranchesCount;
    [HideInInspector]
    public float currentCutLength;
    [HideInInspector]
    public Vector2 mouseVelocity;

    private bool _isCutting;
    public bool isCutting
    {
        get
        {
            return _isCutting;
        }
        set
        {
            _isCutting = value;
        }
    }

    private Tween lineTween;

    public void Initialize(BranchCutterInfo _info)
    {
        info = _info;
        mousePositions = new Vector2[pointsCount];
        worldPositions = new Vector3[pointsCount];
        info.targetLineRenderer.positionCount = pointsCount;
        maxLength = Screen.width * screenWidthPercent;
    }

    public void StartCutLine()
    {
        isCutting = true;
        currentHitedBranchesCount = 0;
        currentCutLength = 0;

        if (lineTween != null && lineTween.IsActive())
        {
            lineTween.Kill();
        }

       
        // The renderer is enabled only when this 0.1 second fade completes.
        FadeLineRenderer(0, 1, 0.1f, () =>
        {
            info.targetLineRenderer.enabled = true;
        });

        mousePositions[pointsCount - 1] = Input.mousePosition;
        Ray ray = info.targetCamera.ScreenPointToRay(mousePositions[pointsCount - 1]);

        // Collapsing every point onto the plane hit starts the trail as a single point. On a miss,
        // each point takes the last slot's value, which is the final point of the previous stroke.
        if (Physics.Raycast(ray, out info.cameraPlaneHit, float.MaxValue, info.cameraPlaneMask))
        {
            for (int i = 0; i < pointsCount; i++)
            {
                worldPositions[i] = info.cameraPlaneHit.point;
            }
        }
        else
        {
            for (int i = 0; i < pointsCount; i++)
            {
                worldPositions[i] = worldPositions[pointsCount - 1];
            }
        }
    }

    public void EndCutLine()
    {
        isCutting = false;
        currentHitedBranchesCount = 0;

        FadeLineRenderer(1, 0, 0.1f, () =>
        {
            info.targetLineRenderer.enabled = false;
        });
    }

    public void StepCutLine()
    {
        if(currentCutLength > maxLength)
        {
            EndCutLine();
            return;
        }
        for (int i = 0; i < pointsCount - 1; i++)
        {
            mousePositions[i] = mousePositions[i + 1];
        }

        // Pixel delta since the previous frame. Moving from (100,200) to (130,240) gives (30,40),
        // magnitude 50, which is added to the stroke length.
        mouseVelocity = (Vector2)Input.mousePosition - mousePositions[pointsCount - 1];
        currentCutLength += mouseVelocity.magnitude;
        mousePositions[pointsCount - 1] = Input.mousePosition;

        Ray ray = info.targetCamera.ScreenPointToRay(mousePositions[pointsCount - 1]);

        if (currentHitedBranchesCount < penetration && mouseVelocity.magnitude >= branchCutVelocityThreshold)
        {
            if (Physics.Raycast(ray, out info.branchHit, float.MaxValue, info.branchMask))
            {
                info.onBranchCutEvent?.Invoke(new BranchCutEventArgs()
                {
                    cutHandler = this,
                    hit = info.branchHit,
                    mouseVelocity = mouseVelocity
                });
            }
        }

        if (Physics.Raycast(info.targetCamera.ScreenPointToRay(mousePositions[pointsCount - 1]), out info.cameraPlaneHit, float.MaxValue, info.cameraPlaneMask))
        {
            worldPositions[pointsCount - 1] = info.cameraPlaneHit.point;
        }
        else
        {
            worldPositions[pointsCount - 1] = worldPositions[pointsCount - 2];
        }


        // The shift comes after writing. With points [a,b,c,d] and new point e, the write gives
        // [a,b,c,e] and the shift gives [b,c,e,e], so the newest point fills the last two slots.
        for (int i = 0; i < pointsCount - 1; i++)
        {
            worldPositions[i] = worldPositions[i + 1];
        }

        info.targetLineRenderer.SetPositions(worldPositions);

    }

    #region HelpMethods
    private void FadeLineRenderer(float startValue, float targetValue, float duration, Action endAction)
    {
        // The getter always returns startValue, so the tween runs from startValue to targetValue
        // whatever the current alpha is.
        lineTween = DOTween.To(() => startValue, x =>
        {
            // The gradient is read, changed and assigned back, since editing the returned gradient
            // alone does not update the renderer. Every alpha key gets the same value, so the line
            // fades evenly.
            var gradient = info.targetLineRenderer.colorGradient;
            GradientAlphaKey[] alphaKeys = gradient.alphaKeys;
            for (int i = 0; i < alphaKeys.Length; i++)
            {
                alphaKeys[i].alpha = x;
            }
            gradient.alphaKeys = alphaKeys;
            info.targetLineRenderer.colorGradient = gradient;
        }, targetValue, duration).OnComplete(() =>
        {
            
            endAction?.Invoke();
        });
    }
    #endregion HelpMethods
}
