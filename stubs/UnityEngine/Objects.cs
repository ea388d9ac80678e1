// Stand-in for the Unity engine's object model (UnityEngine): Object with Unity's null semantics,
// GameObject, Component, Behaviour and MonoBehaviour, and the inspector attributes. The life cycle
// (Awake, Start, messages, Destroy at the end of the frame) is run by PlayerLoop.cs, and
// Instantiate's deep copy is in Cloning.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = string.Empty;
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>Destroys the object at the end of the frame; a GameObject takes its children along.</summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.Destroy(obj);
        }

        /// <summary>Keeps the object's root through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            PlayerLoop.DontDestroyOnLoad(target);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloning.Instantiate(original, null, false, new Vector3(0f, 0f, 0f), Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloning.Instantiate(original, parent, false, new Vector3(0f, 0f, 0f), Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloning.Instantiate(original, null, true, position, rotation);
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return m_Destroyed;
            Object o = other as Object;
            if (ReferenceEquals(o, null))
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            if (m_Destroyed)
                return "null";
            return name + " (" + GetType().FullName + ")";
        }

        internal void CheckAlive()
        {
            if (m_Destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }
    }

    /// <summary>Thrown when a destroyed object is used, as in Unity.</summary>
    internal class MissingReferenceException : Exception
    {
        internal MissingReferenceException(string message) : base(message)
        {
        }
    }

    /// <summary>The engine's own errors, as in Unity.</summary>
    internal class UnityException : Exception
    {
        internal UnityException(string message) : base(message)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal int m_Layer;
        /// <summary>Scene of this object when it is a root (children belong to their root's scene).</summary>
        internal string m_SceneName;
        internal bool m_IsPrefab;

        public GameObject(string name)
        {
            m_Name = name ?? string.Empty;
            PlayerLoop.RegisterGameObject(this);
            Transform t = new Transform();
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
        }

        /// <summary>Builds an object without a transform; Cloning adds one.</summary>
        internal GameObject(string name, bool withoutTransform)
        {
            m_Name = name ?? string.Empty;
            PlayerLoop.RegisterGameObject(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get
            {
                CheckAlive();
                return m_Transform;
            }
        }

        public int layer
        {
            get { return m_Layer; }
            set { m_Layer = value; }
        }

        public bool activeInHierarchy
        {
            get { return ChainActive(false); }
        }

        /// <summary>The scene of the object's root; a prefab's scene name is null.</summary>
        public SceneManagement.Scene scene
        {
            get
            {
                GameObject root = RootObject;
                return new SceneManagement.Scene(root.m_IsPrefab ? null : root.m_SceneName);
            }
        }

        internal GameObject RootObject
        {
            get
            {
                Transform t = m_Transform;
                if (t == null)
                    return this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t.m_GameObject;
            }
        }

        /// <summary>Active in hierarchy, part of a scene (not a prefab) and not being destroyed.</summary>
        internal bool IsLiveActive
        {
            get { return !m_Destroyed && !m_IsPrefab && ChainActive(true); }
        }

        /// <summary>The parent's object, or null for a root.</summary>
        internal GameObject ParentObject
        {
            get { return m_Transform != null && m_Transform.m_Parent != null ? m_Transform.m_Parent.m_GameObject : null; }
        }

        /// <summary>This object and its ancestors are all active (and, if asked, none is being destroyed).</summary>
        bool ChainActive(bool notPendingDestroy)
        {
            for (GameObject go = this; go != null; go = go.ParentObject)
            {
                if (!go.m_ActiveSelf || (notPendingDestroy && go.m_PendingDestroy))
                    return false;
            }
            return true;
        }

        public T AddComponent<T>() where T : Component
        {
            CheckAlive();
            return (T)PlayerLoop.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            CheckAlive();
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (m_Components[i] is T found)
                    return found;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            CheckAlive();
            PlayerLoop.SetActive(this, value);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get
            {
                CheckAlive();
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.m_Name : m_Name; }
            set
            {
                if (m_GameObject != null)
                    m_GameObject.m_Name = value;
                else
                    m_Name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>Depth first, this object first; only objects active in the hierarchy are searched.</summary>
        public T GetComponentInChildren<T>()
        {
            return FindInChildren<T>(gameObject);
        }

        static T FindInChildren<T>(GameObject go)
        {
            if (!go.activeInHierarchy)
                return default(T);
            for (int i = 0; i < go.m_Components.Count; i++)
            {
                if (go.m_Components[i] is T found)
                    return found;
            }
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
            {
                T found = FindInChildren<T>(children[i].m_GameObject);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        /// <summary>UI components live on a RectTransform; adding one turns the Transform into one.</summary>
        internal virtual bool RequiresRectTransform
        {
            get { return false; }
        }

        /// <summary>Runs after the component is attached and before Awake (adds required components).</summary>
        internal virtual void OnAttached()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;

        /// <summary>Runs the coroutine up to its first yield now, then once per frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class SerializeField : Attribute
    {
    }
}
