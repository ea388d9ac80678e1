// Stand-in for the Unity engine's colour and curve data (UnityEngine): Color, Gradient with colour
// and alpha keys, AnimationCurve with keys and linear interpolation between them.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }

        internal Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f, 1f); }
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;
            V = max;
            S = max > 0f ? delta / max : 0f;
            if (delta <= 0f)
            {
                H = 0f;
                return;
            }
            float h;
            if (max == rgbColor.r)
                h = (rgbColor.g - rgbColor.b) / delta;
            else if (max == rgbColor.g)
                h = 2f + (rgbColor.b - rgbColor.r) / delta;
            else
                h = 4f + (rgbColor.r - rgbColor.g) / delta;
            h /= 6f;
            if (h < 0f)
                h += 1f;
            H = h;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            if (S <= 0f)
                return new Color(V, V, V, 1f);
            float h = (H - (float)Math.Floor(H)) * 6f;
            int sector = (int)Math.Floor(h);
            float f = h - sector;
            float p = V * (1f - S);
            float q = V * (1f - S * f);
            float t = V * (1f - S * (1f - f));
            switch (sector % 6)
            {
                case 0: return new Color(V, t, p, 1f);
                case 1: return new Color(q, V, p, 1f);
                case 2: return new Color(p, V, t, 1f);
                case 3: return new Color(p, q, V, 1f);
                case 4: return new Color(t, p, V, 1f);
                default: return new Color(V, p, q, 1f);
            }
        }

        public static implicit operator Color(Vector4 v)
        {
            return new Color(v.x, v.y, v.z, v.w);
        }
    }

    public struct GradientColorKey
    {
        internal Color color;
        internal float time;

        /// <summary>For the host to build gradients.</summary>
        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        internal float time;

        /// <summary>For the host to build gradients.</summary>
        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>
    /// Colour and alpha keys blended linearly. A new gradient is white and opaque from 0 to 1. The key
    /// arrays are copied in and out, as in Unity, so a changed array must be assigned back.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>For the host to build gradients.</summary>
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = Keys.Sorted(value, k => k.time); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = Keys.Sorted(value, k => k.time); }
        }

        public Color Evaluate(float time)
        {
            GradientColorKey[] colors = m_ColorKeys;
            GradientAlphaKey[] alphas = m_AlphaKeys;
            Color c = Keys.Blend(colors.Length, i => colors[i].time, i => colors[i].color, Color.Lerp, time, Color.white);
            c.a = Keys.Blend(alphas.Length, i => alphas[i].time, i => alphas[i].alpha, Mathf.Lerp, time, 1f);
            return c;
        }

        internal Gradient Copy()
        {
            Gradient copy = new Gradient();
            copy.m_ColorKeys = (GradientColorKey[])m_ColorKeys.Clone();
            copy.m_AlphaKeys = (GradientAlphaKey[])m_AlphaKeys.Clone();
            return copy;
        }
    }

    /// <summary>Key helpers shared by Gradient and AnimationCurve.</summary>
    internal static class Keys
    {
        internal static T[] Sorted<T>(T[] keys, Func<T, float> time)
        {
            if (keys == null)
                return new T[0];
            T[] copy = (T[])keys.Clone();
            Array.Sort(copy, (p, q) => time(p).CompareTo(time(q)));
            return copy;
        }

        /// <summary>
        /// The values of keys sorted by time, joined by straight lines; before the first key and after
        /// the last the end value holds; none when there are no keys.
        /// </summary>
        internal static T Blend<T>(int count, Func<int, float> timeOf, Func<int, T> valueOf, Func<T, T, float, T> lerp, float time, T none)
        {
            if (count == 0)
                return none;
            for (int i = 0; i < count; i++)
            {
                if (time <= timeOf(i))
                {
                    if (i == 0)
                        return valueOf(0);
                    float span = timeOf(i) - timeOf(i - 1);
                    return lerp(valueOf(i - 1), valueOf(i), span > 0f ? (time - timeOf(i - 1)) / span : 1f);
                }
            }
            return valueOf(count - 1);
        }
    }

    public struct Keyframe
    {
        internal float m_Time;
        internal float m_Value;

        /// <summary>For the host to build curves.</summary>
        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }
    }

    /// <summary>
    /// Keys joined by straight lines; before the first key and after the last the end value holds.
    /// A curve without keys evaluates to 0.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys = new Keyframe[0];

        internal AnimationCurve()
        {
        }

        /// <summary>For the host to build curves.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = Keys.Sorted(keys, k => k.m_Time);
        }

        public float Evaluate(float time)
        {
            Keyframe[] keys = m_Keys;
            return Keys.Blend(keys.Length, i => keys[i].m_Time, i => keys[i].m_Value, (a, b, t) => a + (b - a) * t, time, 0f);
        }
    }
}
