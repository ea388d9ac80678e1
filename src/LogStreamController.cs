/*
 * Drives the claw that delivers freshly generated logs. RequestLog builds a log through the
 * generator, turns off collisions between it and the listed scene colliders, and plays the
 * delivery animation. After twice the clip length it switches to returning and hands the log to
 * the request's callback. While delivering, LateUpdate keeps the log on the delivery anchor.
 */
using UnityEngine;
using DG.Tweening;

public class LogStreamController : MonoBehaviour
{
    /// <summary>
    /// LateUpdate moves the log only in delivering_log; Initialize and SuspendProcess set the state
    /// to none.
    /// </summary>
    public LogStreamState logStreamState;

    [Header("Generator")]
    public BranchedLogGenerator logGenerator;

    [Header("Animation")]
    public Animator mechanicClawAnimator;

    public Transform logSpawnAnchor;
    public Transform logCutStateAnchor;
    public Transform logDeliveryAnchor;

    public Transform frontLogRotator;
    public Transform backLogRotator;

    /// <summary>
    /// Only one callback is cached, so a second request before delivery replaces the first one's
    /// callback.
    /// </summary>
    private System.Action<BranchedLog> cachedOnLogReceiveEvent;
    private BranchedLog cachedGeneratedLog;
    private Coroutine deliveryCoroutine;

    public AnimationClip logDeliverClip;

    public Collider[] logIgnoreColliders;

    [Header("Stream")]
    public ForceArea waterStreamArea;

    public void Initialize()
    {
        logStreamState = LogStreamState.none;
    }

    public void StepStream()
    {
    }

    public void SuspendProcess()
    {
        // Stopping the pending delivery means it never reaches the requester, nor a later request,
        // after suspension.
        cachedOnLogReceiveEvent = null;
        if (deliveryCoroutine != null)
        {
            CoroutineManager.instance.Stop(deliveryCoroutine);
        }
        mechanicClawAnimator.CrossFade("idle", 0.2f);
        logStreamState = LogStreamState.none;
    }

    private void LateUpdate()
    {
        if (logStreamState == LogStreamState.delivering_log && cachedGeneratedLog != null)
        {
            // LateUpdate runs after animation is applied, so the log root is pinned to the
            // animated anchor each frame and follows the claw.
            cachedGeneratedLog.rootT.position = logDeliveryAnchor.position;
        }
    }

    public void StepLogRotators(Quaternion logRotation)
    {
        // The front rotator is turned 180° about the up axis relative to the log's rotation; the
        // back one matches it.
        frontLogRotator.rotation = logRotation * Quaternion.Euler(Vector3.up * 180);
        backLogRotator.rotation = logRotation;
    }

    public void RequestLog(BranchedLogRequest request)
    {
        logStreamState = LogStreamState.delivering_log;

        cachedOnLogReceiveEvent = request.onLogReceived;

        // Settings equal to default-constructed ones are replaced by fresh defaults, which do not
        // get the spawn anchor that other settings receive.
        if (request.logSettings.Equals(new BranchedLogSettings())) cachedGeneratedLog = logGenerator.GenerateNewLog(new BranchedLogSettings());
        else
        {
            request.logSettings.spawnAnchor = logSpawnAnchor;
            cachedGeneratedLog = logGenerator.GenerateNewLog(request.logSettings);
        }
        IgnoreLogColliders(cachedGeneratedLog.mainLogColliders);
        mechanicClawAnimator.Play("deliver-log");

        // The callback fires after twice the deliver clip length, so a 1.5 s clip gives 3 s. A
        // later SuspendProcess stops it.
        deliveryCoroutine = CoroutineManager.instance.RunAction(() =>
        {
            logStreamState = LogStreamState.returning;
            mechanicClawAnimator.Play("return-log");

            if (cachedOnLogReceiveEvent != null)
            {
                cachedOnLogReceiveEvent(cachedGeneratedLog);
            }
        }, logDeliverClip.length * 2f);
    }

    /// <summary>
    /// Applies to every pair of a listed collider and a given one; passing ignore as false turns
    /// those collisions back on.
    /// </summary>
    public void IgnoreLogColliders(Collider[] col, bool ignore = true)
    {
        for (int i = 0; i < logIgnoreColliders.Length; i++)
        {
            for (int j = 0; j < col.Length; j++)
            {
                Physics.IgnoreCollision(logIgnoreColliders[i], col[j], ignore);
            }
        }
    }

    public void OnLogCutFinished()
    {
    }
}

public class BranchedLogRequest
{
    public BranchedLogSettings logSettings;
    public System.Action<BranchedLog> onLogReceived;
}
