// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): the RectTransform, CanvasGroup,
// Graphic and Image shortcuts the scripts use. A shortcut's tween target is its receiver. The
// scripts never ask for snapping, so the snapping parameters are accepted and not applied.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Create<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration,
                TweenMath.Lerp);
        }

        /// <summary>Tweens only x; y keeps whatever it is at each step.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Create<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x,
                new Vector2(endValue, 0f), duration,
                (start, end, t) => new Vector2(TweenMath.Lerp(start.x, end.x, t), target.anchoredPosition.y));
        }

        /// <summary>Tweens only y; x keeps whatever it is at each step.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Create<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, x => target.anchoredPosition = x,
                new Vector2(0f, endValue), duration,
                (start, end, t) => new Vector2(target.anchoredPosition.x, TweenMath.Lerp(start.y, end.y, t)));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.Create<Color, Color, ColorOptions>(target, () => target.color, x => target.color = x, endValue, duration,
                TweenMath.Lerp);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return FadeGraphic(target, endValue, duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Create<float, float, FloatOptions>(target, () => target.alpha, x => target.alpha = x, endValue, duration,
                TweenMath.Lerp);
        }

        /// <summary>Shakes the anchored position (strength in units) and ends at the start position.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3[] points = null;
            TweenerCore<Vector2, Vector2, VectorOptions> tween = DOTween.Create<Vector2, Vector2, VectorOptions>(target,
                () => target.anchoredPosition, x => target.anchoredPosition = x, new Vector2(0f, 0f), duration,
                (start, end, t) =>
                {
                    if (t >= 1f)
                        return start;
                    Vector3 offset = TweenMath.ShakeOffset(points, t);
                    return new Vector2(start.x + offset.x, start.y + offset.y);
                });
            tween.onStartup = () => points = TweenMath.ShakePoints(duration, strength, vibrato, randomness, fadeOut, true);
            return tween;
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Create<Vector2, Vector2, VectorOptions>(target, () => target.sizeDelta, x => target.sizeDelta = x, endValue, duration,
                TweenMath.Lerp);
        }

        /// <summary>Tweens the alpha of the color; r, g and b keep whatever they are at each step.</summary>
        internal static TweenerCore<Color, Color, ColorOptions> FadeGraphic(Graphic target, float endValue, float duration)
        {
            return DOTween.Create<Color, Color, ColorOptions>(target, () => target.color, x => target.color = x,
                TweenMath.WithAlpha(new Color(0f, 0f, 0f), endValue), duration,
                (start, end, t) => TweenMath.WithAlpha(target.color, TweenMath.Lerp(start.a, end.a, t)));
        }
    }
}
