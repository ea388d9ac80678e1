// Stand-in for DOTween's tween manager (DG.Tweening): keeps the live tweens in creation order and
// steps them once per frame. The engine stand-in's frame loop calls Update.
using System.Collections.Generic;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        /// <summary>Steps every live tween. Tweens made during this step start on the next one.</summary>
        internal static void Update(float deltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                tweens[i].Step(deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>The live tweens whose target is targetOrId (the same object), in creation order.</summary>
        internal static List<Tween> FindByTarget(object targetOrId)
        {
            return tweens.FindAll(t => t.active && t.target != null && ReferenceEquals(t.target, targetOrId));
        }
    }
}
