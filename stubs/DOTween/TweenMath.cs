// Stand-in for DOTween (DG.Tweening): the value interpolation the tweens use (unclamped, exact at
// both ends), and the punch and shake offsets, which decay and end at zero.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenMath
    {
        static readonly System.Random random = new System.Random(1234);

        internal static float Lerp(float a, float b, float t)
        {
            return a * (1f - t) + b * t;
        }

        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Vector4(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        internal static Color WithAlpha(Color c, float alpha)
        {
            return new Vector4(c.r, c.g, c.b, alpha);
        }

        internal static Vector3 Add(Vector3 a, Vector3 b, float scale)
        {
            return new Vector3(a.x + b.x * scale, a.y + b.y * scale, a.z + b.z * scale);
        }

        /// <summary>
        /// Punch factor at eased time t: swings towards the punch and back, vibrato swings per
        /// second, the backward swings scaled by elasticity, shrinking linearly to 0 at t = 1.
        /// </summary>
        internal static float PunchFactor(float t, float duration, int vibrato, float elasticity)
        {
            float swings = Math.Max(1f, vibrato * duration);
            double wave = Math.Sin(2 * Math.PI * swings * t);
            if (wave < 0)
                wave *= Math.Clamp(elasticity, 0f, 1f);
            return (float)((1.0 - t) * wave);
        }

        /// <summary>
        /// Random shake points (0 first and last), vibrato per second, each turned from the opposite
        /// of the previous one by up to randomness degrees; with fadeOut they shrink to 0.
        /// </summary>
        internal static Vector3[] ShakePoints(float duration, float strength, int vibrato, float randomness, bool fadeOut, bool planar)
        {
            int count = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] points = new Vector3[count + 1];
            points[0] = new Vector3(0f, 0f, 0f);
            points[count] = new Vector3(0f, 0f, 0f);
            double angle = random.NextDouble() * 360.0;
            Vector3 previous = new Vector3(0f, 0f, 0f);
            for (int i = 1; i < count; i++)
            {
                float magnitude = fadeOut ? strength * (1f - i / (float)count) : strength;
                if (planar)
                {
                    angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
                    double radians = angle * Math.PI / 180.0;
                    points[i] = new Vector3((float)(Math.Cos(radians) * magnitude), (float)(Math.Sin(radians) * magnitude), 0f);
                }
                else
                {
                    double x, y, z, length;
                    do
                    {
                        x = random.NextDouble() * 2.0 - 1.0;
                        y = random.NextDouble() * 2.0 - 1.0;
                        z = random.NextDouble() * 2.0 - 1.0;
                        length = Math.Sqrt(x * x + y * y + z * z);
                    }
                    while (length < 0.1 || length > 1.0);
                    if (x * previous.x + y * previous.y + z * previous.z > 0)
                    {
                        x = -x;
                        y = -y;
                        z = -z;
                    }
                    points[i] = new Vector3((float)(x / length * magnitude), (float)(y / length * magnitude), (float)(z / length * magnitude));
                }
                previous = points[i];
            }
            return points;
        }

        /// <summary>The shake offset at eased time t, along the shake points.</summary>
        internal static Vector3 ShakeOffset(Vector3[] points, float t)
        {
            int segments = points.Length - 1;
            float position = Math.Clamp(t, 0f, 1f) * segments;
            int index = Math.Min((int)position, segments - 1);
            return Lerp(points[index], points[index + 1], position - index);
        }
    }
}
