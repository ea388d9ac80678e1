// Stand-in for the Unity engine's player loop (UnityEngine internals): the live objects, the life
// cycle of components (Awake, Start, OnDestroy), the frame (FixedUpdate, Update, coroutines,
// LateUpdate, tweens, end-of-frame destroys, pending scene load), scene loading and pacing to the
// wall clock. Messages are found by name with reflection, whatever their access; the most derived
// declaration is called once. An exception in a message is logged and the loop carries on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();

        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static bool s_SomethingDestroyed;
        static bool s_FirstSceneLoaded;

        internal static bool s_Building;
        internal static int s_PrefabDepth;
        internal static string s_CurrentScene = string.Empty;
        internal static string s_PendingScene;

        internal static double s_Time;
        internal static int s_FrameCount;

        static Stopwatch s_PaceClock;
        static long s_PacedFrames;
        static readonly Stopwatch s_RealClock = Stopwatch.StartNew();

        internal static double RealTime
        {
            get { return s_RealClock.Elapsed.TotalSeconds; }
        }

        // ---- objects and components ----

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_IsPrefab = s_PrefabDepth > 0;
            go.m_SceneName = s_CurrentScene;
            s_Objects.Add(go);
        }

        /// <summary>Creates and attaches a component without running any message.</summary>
        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c.RequiresRectTransform)
                EnsureRectTransform(go);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Add(mb);
            Collider collider = c as Collider;
            if (collider != null)
                s_Colliders.Add(collider);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == typeof(RectTransform))
                return EnsureRectTransform(go);
            Component c = CreateComponent(go, type);
            Cloning.InitializeSerializedFields(c);
            c.OnAttached();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !s_Building && go.IsLiveActive)
                CallAwake(mb);
            return c;
        }

        /// <summary>Swaps the object's Transform for a RectTransform with the same place in the tree.</summary>
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            RectTransform existing = go.m_Transform as RectTransform;
            if (existing != null)
                return existing;
            Transform old = go.m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = go;
            if (old != null)
            {
                rt.m_LocalPosition = old.m_LocalPosition;
                rt.m_LocalRotation = old.m_LocalRotation;
                rt.m_LocalScale = old.m_LocalScale;
                rt.m_Parent = old.m_Parent;
                if (old.m_Parent != null)
                {
                    int index = old.m_Parent.m_Children.IndexOf(old);
                    old.m_Parent.m_Children[index] = rt;
                }
                rt.m_Children = old.m_Children;
                for (int i = 0; i < rt.m_Children.Count; i++)
                    rt.m_Children[i].m_Parent = rt;
                old.m_Children = new List<Transform>();
                old.m_Parent = null;
                old.m_Destroyed = true;
                int componentIndex = go.m_Components.IndexOf(old);
                go.m_Components[componentIndex] = rt;
            }
            else
            {
                go.m_Components.Insert(0, rt);
            }
            go.m_Transform = rt;
            return rt;
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value)
                return;
            bool wasActive = go.IsLiveActive;
            go.m_ActiveSelf = value;
            OnHierarchyChanged(go, wasActive);
        }

        /// <summary>Awake for what became active, coroutines stopped for what became inactive.</summary>
        internal static void OnHierarchyChanged(GameObject go, bool wasActive)
        {
            // Only Awake and stopping coroutines happen on an activity change here. Unity also
            // sends OnEnable and OnDisable to the behaviours whose state changes, and this stub
            // sends neither.
            bool nowActive = go.IsLiveActive;
            if (wasActive && !nowActive)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                for (int i = 0; i < tree.Count; i++)
                {
                    for (int j = 0; j < tree[i].m_Components.Count; j++)
                    {
                        MonoBehaviour mb = tree[i].m_Components[j] as MonoBehaviour;
                        if (mb != null)
                            Coroutines.StopAll(mb);
                    }
                }
            }
            else if (!wasActive && nowActive && !s_Building)
            {
                AwakeTree(go);
            }
        }

        static void AwakeTree(GameObject go)
        {
            if (!go.IsLiveActive)
                return;
            AwakeComponents(go);
            Transform[] children = go.m_Transform.m_Children.ToArray();
            for (int i = 0; i < children.Length; i++)
                AwakeTree(children[i].m_GameObject);
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            if (go.m_Transform == null)
                return;
            List<Transform> children = go.m_Transform.m_Children;
            for (int i = 0; i < children.Count; i++)
                CollectTree(children[i].m_GameObject, into);
        }

        /// <summary>Awake for every live active component that has not had it, in creation order.</summary>
        internal static void RunPendingAwakes()
        {
            GameObject[] objects = s_Objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
                AwakeComponents(objects[i]);
        }

        /// <summary>Awake for the components of one live active object that have not had it, in order.</summary>
        internal static void AwakeComponents(GameObject go)
        {
            if (!go.IsLiveActive)
                return;
            Component[] components = go.m_Components.ToArray();
            for (int i = 0; i < components.Length; i++)
            {
                MonoBehaviour mb = components[i] as MonoBehaviour;
                if (mb != null && !mb.m_Awoken && !mb.m_Destroyed && go.IsLiveActive)
                    CallAwake(mb);
            }
        }

        internal static void CallAwake(MonoBehaviour mb)
        {
            if (mb.m_Awoken)
                return;
            mb.m_Awoken = true;
            Invoke(mb, Messages.Of(mb).Awake, null);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_PendingDestroy)
                return;
            obj.m_PendingDestroy = true;
            s_PendingDestroy.Add(obj);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null))
            {
                Component c = target as Component;
                go = ReferenceEquals(c, null) ? null : c.m_GameObject;
            }
            if (ReferenceEquals(go, null) || go.m_Destroyed)
                return;
            GameObject root = go.RootObject;
            if (!root.m_IsPrefab)
                root.m_SceneName = DontDestroyOnLoadScene;
        }

        internal static void ProcessPendingDestroys()
        {
            int rounds = 0;
            while (s_PendingDestroy.Count > 0 && rounds++ < 1000)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                for (int i = 0; i < batch.Length; i++)
                    DestroyNow(batch[i]);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObjectNow(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                DestroyComponentNow(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObjectNow(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            for (int i = 0; i < tree.Count; i++)
                tree[i].m_PendingDestroy = true;

            // OnDestroy while everything is still reachable, then mark the whole tree destroyed.
            for (int i = 0; i < tree.Count; i++)
            {
                Component[] components = tree[i].m_Components.ToArray();
                for (int j = 0; j < components.Length; j++)
                {
                    MonoBehaviour mb = components[j] as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed)
                        continue;
                    Coroutines.StopAll(mb);
                    if (mb.m_Awoken)
                        Invoke(mb, Messages.Of(mb).OnDestroy, null);
                }
            }

            Transform t = go.m_Transform;
            if (t != null && t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                for (int j = 0; j < g.m_Components.Count; j++)
                {
                    Component c = g.m_Components[j];
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        Coroutines.StopAll(mb);
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
            }
            s_SomethingDestroyed = true;
        }

        static void DestroyComponentNow(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                if (mb.m_Awoken)
                    Invoke(mb, Messages.Of(mb).OnDestroy, null);
                Coroutines.StopAll(mb);
            }
            if (c.m_GameObject != null)
                c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            s_SomethingDestroyed = true;
        }

        static void Compact()
        {
            if (!s_SomethingDestroyed)
                return;
            s_SomethingDestroyed = false;
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Colliders.RemoveAll(c => c.m_Destroyed);
        }

        // ---- scenes ----

        internal static void LoadFirstScene(string name)
        {
            Action build;
            if (!s_SceneBuilders.TryGetValue(name, out build))
                throw new ArgumentException("No scene builder registered under '" + name + "'.");
            if (s_FirstSceneLoaded)
                ResetWorld();
            s_FirstSceneLoaded = true;
            s_PaceClock = null;
            BuildScene(name, build);
        }

        /// <summary>Destroys every live object (prefabs stay) and restarts time, for a second first load.</summary>
        static void ResetWorld()
        {
            GameObject[] objects = s_Objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                if (IsLiveRoot(objects[i]))
                    DestroyNow(objects[i]);
            }
            ProcessPendingDestroys();
            s_PendingDestroy.Clear();
            Coroutines.Clear();
            s_PendingScene = null;
            s_FrameCount = 0;
            s_Time = 0;
            Input.ResetState();
            Compact();
        }

        /// <summary>A root object of a scene or of DontDestroyOnLoad (not a prefab, not destroyed).</summary>
        internal static bool IsLiveRoot(GameObject go)
        {
            return !go.m_Destroyed && !go.m_IsPrefab && go.m_Transform != null && go.m_Transform.m_Parent == null;
        }

        static void BuildScene(string name, Action build)
        {
            s_CurrentScene = name;
            s_Building = true;
            try
            {
                build();
            }
            finally
            {
                s_Building = false;
            }
            RunPendingAwakes();
        }

        static void LoadSceneNow(string name)
        {
            Action build;
            if (!s_SceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because no builder is registered under that name.");
                return;
            }
            GameObject[] objects = s_Objects.ToArray();
            for (int i = 0; i < objects.Length; i++)
            {
                if (IsLiveRoot(objects[i]) && objects[i].m_SceneName != DontDestroyOnLoadScene)
                    DestroyNow(objects[i]);
            }
            ProcessPendingDestroys();
            Compact();
            try
            {
                BuildScene(name, build);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- the frame ----

        internal static void RunFrame()
        {
            Pace();
            s_FrameCount++;
            // Time comes from the frame count alone, not from the wall clock: frame 90 gives 90 ×
            // 1/60 = 1.5 s, even if pacing ran late. In Unity, Time.time follows the real time
            // that has passed.
            s_Time = s_FrameCount * FrameSeconds;
            Input.BeginFrame();

            StartPhase();
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it on
            // its own fixed time step (0.02 s by default), which can mean zero, one or several
            // calls in one frame.
            CallAll(MessageKind.FixedUpdate);
            CallAll(MessageKind.Update);
            Coroutines.Tick();
            CallAll(MessageKind.LateUpdate);
            try
            {
                DG.Tweening.TweenRunner.Update(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            ProcessPendingDestroys();
            Compact();
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
        }

        /// <summary>Frame n after LoadFirstScene runs no earlier than n/60 s after it.</summary>
        static void Pace()
        {
            if (s_PaceClock == null)
            {
                s_PaceClock = Stopwatch.StartNew();
                s_PacedFrames = 0;
            }
            s_PacedFrames++;
            double target = s_PacedFrames * FrameSeconds;
            double now = s_PaceClock.Elapsed.TotalSeconds;
            if (target > now)
                Thread.Sleep(TimeSpan.FromSeconds(target - now));
        }

        static void StartPhase()
        {
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            for (int i = 0; i < behaviours.Length; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.m_Started || !mb.m_Awoken || !mb.m_Enabled || mb.m_Destroyed || mb.m_PendingDestroy)
                    continue;
                if (!mb.m_GameObject.IsLiveActive)
                    continue;
                mb.m_Started = true;
                // The return value is dropped. So a Start declared as IEnumerator, which Unity
                // would run as a coroutine, only creates its iterator here, and none of its body
                // runs.
                Invoke(mb, Messages.Of(mb).Start, null);
            }
        }

        enum MessageKind
        {
            FixedUpdate,
            Update,
            LateUpdate
        }

        static void CallAll(MessageKind kind)
        {
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            for (int i = 0; i < behaviours.Length; i++)
            {
                MonoBehaviour mb = behaviours[i];
                Messages messages = Messages.Of(mb);
                MethodInfo method = kind == MessageKind.Update ? messages.Update : kind == MessageKind.FixedUpdate ? messages.FixedUpdate : messages.LateUpdate;
                if (method == null || !IsRunning(mb))
                    continue;
                Invoke(mb, method, null);
            }
        }

        internal static bool IsRunning(MonoBehaviour mb)
        {
            return mb.m_Started && mb.m_Enabled && !mb.m_Destroyed && !mb.m_PendingDestroy && mb.m_GameObject.IsLiveActive;
        }

        /// <summary>Sends a message to every awake behaviour on a live active object.</summary>
        internal static void Broadcast(Func<Messages, MethodInfo> select, object[] args)
        {
            MonoBehaviour[] behaviours = s_Behaviours.ToArray();
            for (int i = 0; i < behaviours.Length; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.m_Awoken || mb.m_Destroyed || !mb.m_GameObject.IsLiveActive)
                    continue;
                MethodInfo method = select(Messages.Of(mb));
                if (method != null)
                    Invoke(mb, method, args);
            }
        }

        internal static void Invoke(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>The message methods of one component type, found once by name.</summary>
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake;
        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo FixedUpdate;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnDestroy;
        internal MethodInfo OnApplicationFocus;
        internal MethodInfo OnApplicationPause;
        internal MethodInfo OnApplicationQuit;

        internal static Messages Of(MonoBehaviour mb)
        {
            Type type = mb.GetType();
            Messages messages;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(type, out messages))
                {
                    messages = new Messages();
                    messages.Awake = Find(type, "Awake", null);
                    messages.Start = Find(type, "Start", null);
                    messages.Update = Find(type, "Update", null);
                    messages.FixedUpdate = Find(type, "FixedUpdate", null);
                    messages.LateUpdate = Find(type, "LateUpdate", null);
                    messages.OnDestroy = Find(type, "OnDestroy", null);
                    messages.OnApplicationFocus = Find(type, "OnApplicationFocus", typeof(bool));
                    messages.OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
                    messages.OnApplicationQuit = Find(type, "OnApplicationQuit", null);
                    s_Cache[type] = messages;
                }
            }
            return messages;
        }

        /// <summary>The most derived declaration with that name and parameter list, below MonoBehaviour.</summary>
        static MethodInfo Find(Type type, string name, Type parameter)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] methods = t.GetMethods(flags);
                for (int i = 0; i < methods.Length; i++)
                {
                    MethodInfo m = methods[i];
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (parameter == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType == parameter)
                        return m;
                }
            }
            return null;
        }
    }
}
