// Stand-in for DOTween (DG.Tweening.DOTween): the static entry points To, Kill and Complete, and
// the factory the shortcut extensions use.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create<float, float, FloatOptions>(null, getter, setter, endValue, duration, TweenMath.Lerp);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Create<int, int, NoOptions>(null, getter, setter, endValue, duration,
                (start, end, t) => (int)Math.Round(TweenMath.Lerp(start, end, t)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Create<Vector3, Vector3, VectorOptions>(null, getter, setter, endValue, duration, TweenMath.Lerp);
        }

        /// <summary>Kills the tweens whose target is targetOrId; complete = jump to the end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = TweenRunner.FindByTarget(targetOrId);
            for (int i = 0; i < found.Count; i++)
            {
                found[i].KillTween(complete);
            }
            return found.Count;
        }

        /// <summary>Sends the tweens whose target is targetOrId to their end (infinite loops excepted).</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            // The stub never reads withCallbacks; in DOTween it only decides whether the internal
            // callbacks of a Sequence fire while it is sent to its end.
            List<Tween> found = TweenRunner.FindByTarget(targetOrId);
            int completed = 0;
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].CompleteTween())
                    completed++;
            }
            return completed;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Create<T1, T2, TPlugOptions>(object target, DOGetter<T1> getter, DOSetter<T1> setter,
            T2 endValue, float duration, Func<T1, T2, float, T1> interpolate) where TPlugOptions : struct
        {
            TweenerCore<T1, T2, TPlugOptions> tween = new TweenerCore<T1, T2, TPlugOptions>();
            tween.target = target;
            tween.getter = getter;
            tween.setter = setter;
            tween.endValue = endValue;
            tween.duration = duration;
            tween.interpolate = interpolate;
            TweenRunner.Add(tween);
            return tween;
        }
    }
}
