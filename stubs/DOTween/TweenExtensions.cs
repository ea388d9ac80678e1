// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions and TweenExtensions): the chained
// settings (SetEase, SetDelay, SetLoops, SetTarget, OnComplete, OnUpdate) and IsActive/Kill on a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Sets the target that DOTween.Kill and DOTween.Complete find the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.easeSet = true;
            return t;
        }

        /// <summary>Loops restart from the start value; -1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        /// <summary>Kills the tween; complete = jump to the end (firing OnComplete) first.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null)
                return;
            t.KillTween(complete);
        }
    }
}
