// Stand-in for DOTween (DG.Tweening.ShortcutExtensions): the Transform shortcuts the scripts use,
// plus DOKill/DOComplete on any component. A shortcut's tween target is its receiver. The scripts
// never ask for snapping, so the snapping parameter is accepted and not applied.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            // withCallbacks goes on to DOTween.Complete, which ignores it in this stub.
            return DOTween.Complete(target, withCallbacks);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Create<Vector3, Vector3, VectorOptions>(target, () => target.position, x => target.position = x, endValue, duration,
                TweenMath.Lerp);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return DOTween.Create<Vector3, Vector3, VectorOptions>(target, () => target.localScale, x => target.localScale = x, punch, duration,
                (start, end, t) => TweenMath.Add(start, end, TweenMath.PunchFactor(t, duration, vibrato, elasticity)));
        }

        /// <summary>Rotates (world rotation) the short way to the Euler angles endValue.</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion endRotation = Quaternion.Euler(endValue);
            return DOTween.Create<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation, x => target.rotation = x, endValue, duration,
                (start, end, t) => t >= 1f ? endRotation : Quaternion.Lerp(start, endRotation, t));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create<Vector3, Vector3, VectorOptions>(target, () => target.localScale, x => target.localScale = x, endValue, duration,
                TweenMath.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Shakes the local rotation (strength in degrees) and ends at the start rotation.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3[] points = null;
            TweenerCore<Quaternion, Vector3, QuaternionOptions> tween = DOTween.Create<Quaternion, Vector3, QuaternionOptions>(target,
                () => target.localRotation, x => target.localRotation = x, new Vector3(0f, 0f, 0f), duration,
                (start, end, t) =>
                {
                    if (t >= 1f)
                        return start;
                    return start * Quaternion.Euler(TweenMath.ShakeOffset(points, t));
                });
            tween.onStartup = () => points = TweenMath.ShakePoints(duration, strength, vibrato, randomness, fadeOut, false);
            return tween;
        }
    }
}
