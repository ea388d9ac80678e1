// Stand-in for DOTween (DG.Tweening.Core): DOGetter/DOSetter and TweenerCore, the tweener that
// reads a start value through a getter and writes interpolated values through a setter.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T1 startValue;
        internal T2 endValue;
        // (start, end, eased position) -> value to set.
        internal Func<T1, T2, float, T1> interpolate;
        // Optional extra work when the start value is read (e.g. shake offsets).
        internal Action onStartup;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            startValue = getter();
            if (onStartup != null)
                onStartup();
        }

        internal override void Apply(float position)
        {
            setter(interpolate(startValue, endValue, position));
        }
    }
}
