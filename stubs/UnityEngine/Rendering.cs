// Stand-in for the Unity engine's rendering and animation (UnityEngine). Nothing is drawn: renderers,
// materials, lights, particle systems, canvases, sprites and animators only hold the values they
// are given (an Animator records the state it was asked to play or cross-fade and the floats set on
// it), and Gizmos draws nothing. The Camera is a perspective camera at its transform, looking along
// transform.forward, with a fixed vertical field of view of 60 degrees, the aspect of its pixel
// rectangle (camera.rect, clipped to the screen, times the screen size); ScreenPointToRay and
// WorldToScreenPoint are each other's inverse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        const float FieldOfView = 60f;
        const float NearClipPlane = 0.3f;

        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public Rect rect
        {
            get { return m_Rect; }
            set { m_Rect = value; }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float px;
            float py;
            float pw;
            float ph;
            PixelRect(out px, out py, out pw, out ph);
            double tanHalf = Math.Tan(FieldOfView * 0.5 * Math.PI / 180.0);
            double aspect = pw / ph;
            double nx = (pos.x - px) / pw * 2.0 - 1.0;
            double ny = (pos.y - py) / ph * 2.0 - 1.0;
            Vector3 local = new Vector3((float)(nx * tanHalf * aspect), (float)(ny * tanHalf), 1f);
            Transform t = transform;
            Quaternion r = t.rotation;
            Vector3 direction = r * local;
            return new Ray(t.position + direction * NearClipPlane, direction);
        }

        /// <summary>Screen pixels of a world point; z is its depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float px;
            float py;
            float pw;
            float ph;
            PixelRect(out px, out py, out pw, out ph);
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            double tanHalf = Math.Tan(FieldOfView * 0.5 * Math.PI / 180.0);
            double aspect = pw / ph;
            double z = local.z;
            if (Math.Abs(z) < 1E-09)
                z = 1E-09;
            double nx = local.x / (z * tanHalf * aspect);
            double ny = local.y / (z * tanHalf);
            return new Vector3((float)(px + (nx + 1.0) * 0.5 * pw), (float)(py + (ny + 1.0) * 0.5 * ph), local.z);
        }

        void PixelRect(out float x, out float y, out float width, out float height)
        {
            float x0 = Mathf.Clamp01(m_Rect.x);
            float y0 = Mathf.Clamp01(m_Rect.y);
            float x1 = Mathf.Clamp01(m_Rect.x + m_Rect.width);
            float y1 = Mathf.Clamp01(m_Rect.y + m_Rect.height);
            x = x0 * Screen.width;
            y = y0 * Screen.height;
            width = Math.Max(1f, (x1 - x0) * Screen.width);
            height = Math.Max(1f, (y1 - y0) * Screen.height);
        }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        int m_PositionCount;
        Vector3[] m_Positions = new Vector3[0];
        Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get { return m_PositionCount; }
            set
            {
                m_PositionCount = Math.Max(0, value);
                Array.Resize(ref m_Positions, m_PositionCount);
            }
        }

        /// <summary>Sets the first positionCount points from the array.</summary>
        public void SetPositions(Vector3[] positions)
        {
            int count = Math.Min(m_PositionCount, positions.Length);
            Array.Copy(positions, m_Positions, count);
        }

        /// <summary>A copy of the gradient, in and out, as in Unity.</summary>
        public Gradient colorGradient
        {
            get { return m_ColorGradient.Copy(); }
            set { m_ColorGradient = value == null ? new Gradient() : value.Copy(); }
        }
    }

    public class Material : Object
    {
        Color m_Color = Color.white;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Light : Behaviour
    {
        float m_Intensity = 1f;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }
    }

    /// <summary>The legacy emission properties the scripts use.</summary>
    public sealed class ParticleSystem : Component
    {
        bool m_EnableEmission = true;
        float m_EmissionRate = 10f;
        Color m_StartColor = Color.white;

        public bool enableEmission
        {
            get { return m_EnableEmission; }
            set { m_EnableEmission = value; }
        }

        public float emissionRate
        {
            get { return m_EmissionRate; }
            set { m_EmissionRate = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }
    }

    public sealed class Canvas : Behaviour
    {
        internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }
    }

    public sealed class CanvasRenderer : Component
    {
        internal float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }
    }

    public sealed class AnimationClip : Object
    {
        internal float m_Length;

        /// <summary>Seconds; the host sets it with EngineDriver.SetClipLength.</summary>
        public float length
        {
            get { return m_Length; }
        }
    }

    public class Animator : Behaviour
    {
        internal string m_State;
        internal float m_TransitionDuration;
        internal Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public void Play(string stateName)
        {
            m_State = stateName;
            m_TransitionDuration = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            m_State = stateName;
            m_TransitionDuration = normalizedTransitionDuration;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }

    /// <summary>Editor drawing; does nothing here.</summary>
    public static class Gizmos
    {
        static Color s_Color = Color.white;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
