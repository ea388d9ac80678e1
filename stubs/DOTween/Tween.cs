// Stand-in for DOTween (DG.Tweening): the tween classes Tween, Tweener and TweenCallback, and the
// tween life cycle (delay, start values read when the tween starts, loops, completion, kill).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal bool easeSet;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal float elapsedDelay;
        internal float elapsed;

        internal Tween()
        {
        }

        /// <summary>Reads the start value from the target.</summary>
        internal abstract void Startup();

        /// <summary>Sets the value at an eased position (0 = start, 1 = end; may overshoot).</summary>
        internal abstract void Apply(float position);

        internal bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return unityTarget is not null && unityTarget == null;
        }

        /// <summary>One frame step, called by TweenRunner.</summary>
        internal void Step(float deltaTime)
        {
            if (!active)
                return;
            if (TargetDestroyed())
            {
                active = false;
                return;
            }

            if (!started)
            {
                if (elapsedDelay < delay)
                {
                    elapsedDelay += deltaTime;
                    if (elapsedDelay < delay)
                        return;
                    deltaTime = elapsedDelay - delay;
                }
                if (!TryStartup())
                    return;
            }

            elapsed += deltaTime;
            if (loops >= 0 && elapsed >= duration * Math.Max(loops, 1))
            {
                Finish();
                return;
            }

            float loopPosition = duration > 0f ? (elapsed % duration) / duration : 1f;
            float eased = easeSet ? EaseCurves.Evaluate(ease, loopPosition) : EaseCurves.DefaultCurve(loopPosition);
            if (!TryApply(eased))
                return;
            Fire(onUpdate);
        }

        /// <summary>Jumps to the end and fires OnUpdate and OnComplete. Infinite loops never complete.</summary>
        internal bool CompleteTween()
        {
            if (!active || completed || loops < 0)
                return false;
            if (TargetDestroyed())
            {
                active = false;
                return false;
            }
            if (!started && !TryStartup())
                return false;
            Finish();
            return true;
        }

        internal void KillTween(bool complete)
        {
            if (!active)
                return;
            if (complete)
                CompleteTween();
            active = false;
        }

        void Finish()
        {
            completed = true;
            if (!TryApply(1f))
                return;
            Fire(onUpdate);
            Fire(onComplete);
            active = false;
        }

        bool TryStartup()
        {
            try
            {
                Startup();
                started = true;
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: tween killed, its target could not be read: " + e.Message);
                active = false;
                return false;
            }
        }

        bool TryApply(float position)
        {
            try
            {
                Apply(position);
                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("DOTween: tween killed, its target could not be set: " + e.Message);
                active = false;
                return false;
            }
        }

        static void Fire(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}
