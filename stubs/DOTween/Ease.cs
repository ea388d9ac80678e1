// Stand-in for DOTween (DG.Tweening): the Ease and RotateMode enums and the ease curves.
// Only the ease members the scripts name exist. A tween without SetEase uses DOTween's default
// curve, out-quad, which has no enum member here.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InExpo,
        OutExpo,
        InOutExpo,
        OutCubic,
        OutSine,
        OutElastic,
        OutFlash
    }

    public enum RotateMode
    {
        Fast
    }

    /// <summary>
    /// Ease curves from the standard Penner formulas, on normalized time (0..1 in, 0 at 0 and 1 at
    /// 1 out; Back and Elastic overshoot in between).
    /// </summary>
    internal static class EaseCurves
    {
        const float BackOvershoot = 1.70158f;
        const float ElasticPeriod = 0.3f;
        const int Flashes = 2;

        internal static float DefaultCurve(float t)
        {
            // Out-quad.
            return 1f - (1f - t) * (1f - t);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                    }
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f)
                        return 0f;
                    if (t >= 1f)
                        return 1f;
                    if (t < 0.5f)
                        return 0.5f * (float)Math.Pow(2, 20 * t - 10);
                    return 0.5f * (2f - (float)Math.Pow(2, -20 * t + 10));
                case Ease.OutCubic:
                    {
                        float u = t - 1f;
                        return u * u * u + 1f;
                    }
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI * 0.5);
                case Ease.OutElastic:
                    if (t <= 0f)
                        return 0f;
                    if (t >= 1f)
                        return 1f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - ElasticPeriod / 4f) * (2 * Math.PI) / ElasticPeriod) + 1);
                case Ease.OutFlash:
                    // Reaches the end quickly, then flashes back towards the start with shrinking
                    // dips, and settles on the end.
                    if (t >= 1f)
                        return 1f;
                    return 1f - (1f - t) * (1f - t) * Math.Abs((float)Math.Cos(Math.PI * Flashes * t));
                default:
                    return DefaultCurve(t);
            }
        }
    }
}
