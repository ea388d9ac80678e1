// Stand-in for the Unity engine's Instantiate and serialized-field handling (UnityEngine internals).
//
// Instantiate clones the whole GameObject tree with all components. A component of the scripts gets
// its serialized fields copied (public fields and [SerializeField] non-public ones; not static,
// readonly, const or [NonSerialized]; not delegates): value types and strings as they are, arrays,
// List<T> and Dictionary<K,V> as new containers with their elements copied by the same rule,
// [Serializable] class instances deep-copied. Components deriving from Odin's
// SerializedMonoBehaviour also get fields of any other type deep-copied, as Odin serializes them. A
// reference to an object inside the cloned tree points at its clone; outside references are kept.
// Fields that are not copied keep the new instance's initial values. The stand-ins' own components
// (declared in this assembly) have all their fields copied.
//
// A component added with AddComponent gets Unity's serializer defaults: a null serialized string
// becomes "", arrays and lists become empty, and [Serializable] class instances (also
// AnimationCurve, Gradient and UnityEvent) are created.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloning
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 7;

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly object s_Keep = new object();

        sealed class Context
        {
            internal Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            internal Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            internal bool odin;
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (!ReferenceEquals(parent, null))
                parent.CheckAlive();

            GameObject sourceRoot = original as GameObject;
            if (ReferenceEquals(sourceRoot, null))
            {
                Component component = original as Component;
                if (ReferenceEquals(component, null))
                    return (T)CloneAsset(original);
                sourceRoot = component.m_GameObject;
            }

            Context context = new Context();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            List<GameObject> clones = new List<GameObject>();
            GameObject root = CreateTree(sourceRoot, null, context, pairs, clones);

            for (int i = 0; i < pairs.Count; i++)
                CopyComponent(pairs[i].Key, pairs[i].Value, context);

            root.m_Name = sourceRoot.m_Name + "(Clone)";
            Transform t = root.m_Transform;
            Transform source = sourceRoot.m_Transform;
            if (placed)
            {
                // When a parent is also given, this stub sets the position and rotation as local
                // values under that parent, unlike Unity, whose Instantiate with position,
                // rotation and parent takes them as world-space values.
                t.m_LocalPosition = position;
                t.m_LocalRotation = rotation.Normalized();
            }
            else if (ReferenceEquals(parent, null))
            {
                t.m_LocalPosition = source.m_Parent == null ? source.m_LocalPosition : source.m_Parent.TransformPoint(source.m_LocalPosition);
                t.m_LocalRotation = source.WorldRotation();
            }
            if (!ReferenceEquals(parent, null))
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (parent.m_GameObject.RootObject.m_IsPrefab)
                {
                    for (int i = 0; i < clones.Count; i++)
                        clones[i].m_IsPrefab = true;
                }
            }

            if (!PlayerLoop.s_Building)
            {
                for (int i = 0; i < clones.Count; i++)
                    PlayerLoop.AwakeComponents(clones[i]);
            }

            if (original is GameObject)
                return (T)(object)root;
            return (T)context.map[original];
        }

        static GameObject CreateTree(GameObject source, Transform parent, Context context, List<KeyValuePair<Component, Component>> pairs, List<GameObject> clones)
        {
            GameObject go = new GameObject(source.m_Name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.m_Layer = source.m_Layer;
            context.map[source] = go;
            clones.Add(go);

            Transform st = source.m_Transform;
            RectTransform srt = st as RectTransform;
            Transform t;
            // A cloned RectTransform gets only its size delta and pivot in this stub, unlike
            // Unity, whose clone keeps all of the RectTransform's layout values, such as its
            // anchors and anchored position.
            if (srt != null)
            {
                RectTransform rt = new RectTransform();
                rt.m_SizeDelta = srt.m_SizeDelta;
                rt.m_Pivot = srt.m_Pivot;
                t = rt;
            }
            else
            {
                t = new Transform();
            }
            t.m_GameObject = go;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            go.m_Transform = t;
            go.m_Components.Add(t);
            context.map[st] = t;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }

            Component[] components = source.m_Components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                Component c = components[i];
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component copy = PlayerLoop.CreateComponent(go, c.GetType());
                context.map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }

            Transform[] children = st.m_Children.ToArray();
            for (int i = 0; i < children.Length; i++)
                CreateTree(children[i].m_GameObject, t, context, pairs, clones);
            return go;
        }

        static void CopyComponent(Component source, Component copy, Context context)
        {
            Behaviour sb = source as Behaviour;
            if (sb != null)
                ((Behaviour)copy).m_Enabled = sb.m_Enabled;
            context.odin = source is Sirenix.OdinInspector.SerializedMonoBehaviour;
            CopyFields(source, copy, source.GetType(), context);
        }

        static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            Object copy = (Object)CreateInstance(type);
            if (copy == null)
                throw new ArgumentException("Can't instantiate an object of type " + type.Name + ".");
            Context context = new Context();
            context.map[original] = copy;
            CopyFields(original, copy, type, context);
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        // ---- field copying ----

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object)
                || t == typeof(object) || t == typeof(ValueType);
        }

        static void CopyFields(object source, object copy, Type type, Context context)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                FieldInfo[] fields = t.GetFields(FieldFlags);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo f = fields[i];
                    if (!ShouldCopy(f, context.odin))
                        continue;
                    object value = CloneValue(f.GetValue(source), context);
                    if (!ReferenceEquals(value, s_Keep))
                        f.SetValue(copy, value);
                }
            }
        }

        // The fields come from GetFields(FieldFlags): instance fields only, so none is static or const.
        static bool ShouldCopy(FieldInfo f, bool odin)
        {
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            if (f.DeclaringType.Assembly == s_EngineAssembly)
                return !f.IsInitOnly;
            return IsSerializedField(f) && (odin || IsUnitySerializable(f.FieldType, true));
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>Whether Unity's serializer keeps a field of this declared type (Dictionary included).</summary>
        static bool IsUnitySerializable(Type t, bool allowDictionary)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.IsArray)
            {
                Type element = t.GetElementType();
                return t.GetArrayRank() == 1 && !element.IsArray && !IsGeneric(element, typeof(List<>)) && IsUnitySerializable(element, false);
            }
            if (IsGeneric(t, typeof(List<>)))
            {
                Type element = t.GetGenericArguments()[0];
                return !element.IsArray && !IsGeneric(element, typeof(List<>)) && IsUnitySerializable(element, false);
            }
            // A Dictionary field counts as serialized here, so Instantiate copies it. Unity's
            // serializer skips Dictionary fields, so in Unity a clone of a plain MonoBehaviour
            // keeps the value from its own field initializer instead.
            if (IsGeneric(t, typeof(Dictionary<,>)))
                return allowDictionary;
            if (t.IsInterface || t.IsAbstract || t.IsPointer)
                return false;
            if (t.Assembly == s_EngineAssembly)
                return t.IsValueType || HasSerializable(t);
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
                return false;
            return HasSerializable(t);
        }

        static bool HasSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsGeneric(Type t, Type definition)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == definition;
        }

        /// <summary>The copy of a field value; s_Keep leaves the new instance's own value.</summary>
        static object CloneValue(object value, Context context)
        {
            if (value == null)
                return null;
            Object unityObject = value as Object;
            if (!ReferenceEquals(unityObject, null))
            {
                object mapped;
                return context.map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
                return value;
            if (value is Delegate)
                return s_Keep;
            if (t.IsValueType)
            {
                if (t.Assembly == s_EngineAssembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
                    return value;
                object boxed = Activator.CreateInstance(t);
                CopyFields(value, boxed, t, context);
                return boxed;
            }

            object done;
            if (context.visited.TryGetValue(value, out done))
                return done;

            UnityEventBase unityEvent = value as UnityEventBase;
            if (unityEvent != null)
            {
                UnityEventBase eventCopy = unityEvent.CopyRemapped(context.map);
                context.visited[value] = eventCopy;
                return eventCopy;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                if (source.Rank != 1)
                    return source.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                context.visited[value] = copy;
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(Element(CloneValue(source.GetValue(i), context)), i);
                return copy;
            }
            if (IsGeneric(t, typeof(List<>)))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                context.visited[value] = copy;
                for (int i = 0; i < source.Count; i++)
                    copy.Add(Element(CloneValue(source[i], context)));
                return copy;
            }
            if (IsGeneric(t, typeof(Dictionary<,>)))
            {
                IDictionary source = (IDictionary)value;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                context.visited[value] = copy;
                foreach (DictionaryEntry entry in source)
                {
                    object key = Element(CloneValue(entry.Key, context));
                    if (key != null)
                        copy[key] = Element(CloneValue(entry.Value, context));
                }
                return copy;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal))
                return s_Keep;

            object instance = CreateInstance(t);
            if (instance == null)
                return s_Keep;
            context.visited[value] = instance;
            CopyFields(value, instance, t, context);
            return instance;
        }

        static object Element(object cloned)
        {
            return ReferenceEquals(cloned, s_Keep) ? null : cloned;
        }

        static object CreateInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // ---- serializer defaults for AddComponent ----

        internal static void InitializeSerializedFields(Component c)
        {
            Type type = c.GetType();
            if (type.Assembly == s_EngineAssembly)
                return;
            InitializeObject(c, type, 0);
        }

        static void InitializeObject(object target, Type type, int depth)
        {
            for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
            {
                if (t.Assembly == s_EngineAssembly)
                    break;
                FieldInfo[] fields = t.GetFields(FieldFlags);
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo f = fields[i];
                    if (!IsSerializedField(f) || !IsUnitySerializable(f.FieldType, false))
                        continue;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        object created = MakeDefault(f.FieldType, depth);
                        if (created != null)
                            f.SetValue(target, created);
                    }
                    else if (depth < MaxDepth && !(value is Object) && !(value is string) && IsGameSerializable(value.GetType()))
                    {
                        InitializeObject(value, value.GetType(), depth + 1);
                        if (value.GetType().IsValueType)
                            f.SetValue(target, value);
                    }
                }
            }
        }

        static bool IsGameSerializable(Type t)
        {
            return t.Assembly != s_EngineAssembly && !t.IsPrimitive && !t.IsEnum && !t.IsArray && !t.IsGenericType
                && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal)) && HasSerializable(t);
        }

        static object MakeDefault(Type t, int depth)
        {
            if (t == typeof(string))
                return string.Empty;
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (IsGeneric(t, typeof(List<>)))
                return Activator.CreateInstance(t);
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
                return null;
            if (depth >= MaxDepth)
                return null;
            object created;
            try
            {
                created = Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return null;
            }
            if (t.Assembly != s_EngineAssembly)
                InitializeObject(created, t, depth + 1);
            return created;
        }
    }
}
