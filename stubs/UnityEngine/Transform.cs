// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): a parent chain with
// local and world position, rotation and scale, and sibling order.
//
// RectTransform is simplified: its anchors are fixed at the parent's centre (0.5, 0.5), so
// anchoredPosition is localPosition's x and y, rect.size is sizeDelta, and the pivot is stored but
// does not move the rect. offsetMin and offsetMax move the lower-left and upper-right edges as Unity
// does for such anchors, changing anchoredPosition and sizeDelta together. UI objects therefore have
// world positions in canvas units; with the canvas root at the screen centre and scale 1 they are
// screen pixels.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition
        {
            get
            {
                CheckAlive();
                return m_LocalPosition;
            }
            set
            {
                CheckAlive();
                m_LocalPosition = value;
            }
        }

        public Quaternion localRotation
        {
            get
            {
                CheckAlive();
                return m_LocalRotation;
            }
            set
            {
                CheckAlive();
                m_LocalRotation = value.Normalized();
            }
        }

        public Vector3 localScale
        {
            get
            {
                CheckAlive();
                return m_LocalScale;
            }
            set
            {
                CheckAlive();
                m_LocalScale = value;
            }
        }

        public Vector3 position
        {
            get
            {
                CheckAlive();
                return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            }
            set
            {
                CheckAlive();
                m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                CheckAlive();
                return WorldRotation();
            }
            set
            {
                CheckAlive();
                m_LocalRotation = m_Parent == null ? value.Normalized() : (Quaternion.Inverse(m_Parent.WorldRotation()) * value).Normalized();
            }
        }

        /// <summary>The product of the scales up the chain (rotation is not taken into account).</summary>
        public Vector3 lossyScale
        {
            get
            {
                CheckAlive();
                return WorldScale();
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        /// <summary>
        /// This property is read-only in this stub; in Unity, parent can also be assigned, which
        /// moves the transform like SetParent and keeps its world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get
            {
                CheckAlive();
                return m_Parent;
            }
        }

        public int childCount
        {
            get
            {
                CheckAlive();
                return m_Children.Count;
            }
        }

        public Transform GetChild(int index)
        {
            CheckAlive();
            if (index < 0 || index >= m_Children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        /// <summary>Moves under p (null: to the root), keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            CheckAlive();
            if (p != null)
            {
                p.CheckAlive();
                for (Transform t = p; t != null; t = t.m_Parent)
                {
                    if (ReferenceEquals(t, this))
                    {
                        Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                        return;
                    }
                }
            }
            if (ReferenceEquals(p, m_Parent))
                return;

            Vector3 worldPosition = position;
            Quaternion worldRotation = WorldRotation();
            Vector3 worldScale = WorldScale();
            bool wasActive = m_GameObject.IsLiveActive;
            string sceneName = m_GameObject.RootObject.m_SceneName;

            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p == null)
            {
                m_GameObject.m_SceneName = sceneName;
                m_LocalPosition = worldPosition;
                m_LocalRotation = worldRotation;
                m_LocalScale = worldScale;
            }
            else
            {
                p.m_Children.Add(this);
                m_LocalPosition = p.InverseTransformPoint(worldPosition);
                m_LocalRotation = (Quaternion.Inverse(p.WorldRotation()) * worldRotation).Normalized();
                Vector3 parentScale = p.WorldScale();
                m_LocalScale = new Vector3(
                    SafeDivide(worldScale.x, parentScale.x, m_LocalScale.x),
                    SafeDivide(worldScale.y, parentScale.y, m_LocalScale.y),
                    SafeDivide(worldScale.z, parentScale.z, m_LocalScale.z));
            }
            PlayerLoop.OnHierarchyChanged(m_GameObject, wasActive);
        }

        /// <summary>
        /// A transform with no parent keeps its place here, whereas Unity reorders it among the
        /// scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            CheckAlive();
            if (m_Parent == null)
                return;
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            if (index < 0)
                index = 0;
            if (index > siblings.Count)
                index = siblings.Count;
            siblings.Insert(index, this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal Vector3 TransformPoint(Vector3 localPoint)
        {
            Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, localPoint);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 worldPoint)
        {
            Vector3 p = m_Parent == null ? worldPoint : m_Parent.InverseTransformPoint(worldPoint);
            Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(
                SafeDivide(unrotated.x, m_LocalScale.x, 0f),
                SafeDivide(unrotated.y, m_LocalScale.y, 0f),
                SafeDivide(unrotated.z, m_LocalScale.z, 0f));
        }

        internal Quaternion WorldRotation()
        {
            return m_Parent == null ? m_LocalRotation : m_Parent.WorldRotation() * m_LocalRotation;
        }

        internal Vector3 WorldScale()
        {
            return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.WorldScale(), m_LocalScale);
        }

        static float SafeDivide(float value, float divisor, float fallback)
        {
            return divisor == 0f ? fallback : value / divisor;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get
            {
                CheckAlive();
                return new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            }
            set
            {
                CheckAlive();
                m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
            }
        }

        public Vector2 sizeDelta
        {
            get
            {
                CheckAlive();
                return m_SizeDelta;
            }
            set
            {
                CheckAlive();
                m_SizeDelta = value;
            }
        }

        public Vector2 pivot
        {
            get
            {
                CheckAlive();
                return m_Pivot;
            }
            set
            {
                CheckAlive();
                m_Pivot = value;
            }
        }

        /// <summary>The lower-left corner relative to the anchor.</summary>
        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
            }
            set
            {
                Vector2 current = offsetMin;
                Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x - offset.x, m_SizeDelta.y - offset.y);
                anchoredPosition = new Vector2(a.x + offset.x * (1f - m_Pivot.x), a.y + offset.y * (1f - m_Pivot.y));
            }
        }

        /// <summary>The upper-right corner relative to the anchor.</summary>
        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
            }
            set
            {
                Vector2 current = offsetMax;
                Vector2 offset = new Vector2(value.x - current.x, value.y - current.y);
                Vector2 a = anchoredPosition;
                m_SizeDelta = new Vector2(m_SizeDelta.x + offset.x, m_SizeDelta.y + offset.y);
                anchoredPosition = new Vector2(a.x + offset.x * m_Pivot.x, a.y + offset.y * m_Pivot.y);
            }
        }

        /// <summary>The rectangle in local space: sizeDelta placed around the pivot.</summary>
        public Rect rect
        {
            get
            {
                CheckAlive();
                return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
            }
        }
    }
}
