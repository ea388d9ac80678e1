// The engine stand-in's own driving class (not part of Unity's API): what the host and the tests
// call to play the role of the Unity player. Nothing in src/ calls it.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum PointerEventKind
    {
        Enter,
        Down,
        Up,
        Click
    }

    /// <summary>
    /// Drives the engine stand-in: scenes, frames, input, pointer events, focus and quit.
    /// A scene builder creates objects with new GameObject(..) and AddComponent and fills their
    /// fields; while it runs, Awake is held back and runs afterwards for the active objects, in
    /// creation order. Adding a UI component (Graphic, Canvas, CanvasScaler, ScrollRect) or a
    /// RectTransform turns the object's Transform into a RectTransform, so take transform references
    /// after that. Prefabs (templates for Instantiate) are built with BuildPrefab.
    /// </summary>
    public static class EngineDriver
    {
        /// <summary>Registers the builder that SceneManager.LoadScene(name) runs.</summary>
        public static void RegisterScene(string name, Action build)
        {
            PlayerLoop.s_SceneBuilders[name] = build;
        }

        /// <summary>
        /// Builds the named scene now, then runs Awake for it. Called again, it first destroys every
        /// live object (also those kept with DontDestroyOnLoad) and starts time from 0.
        /// </summary>
        public static void LoadFirstScene(string name)
        {
            PlayerLoop.LoadFirstScene(name);
        }

        /// <summary>
        /// Builds a prefab: every object created while build runs is a template outside any scene (no
        /// messages, no Awake, not in RootObjects, kept through scene loads, scene.name null).
        /// Instantiate makes live copies of it. Returns build's result.
        /// </summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            PlayerLoop.s_PrefabDepth++;
            GameObject root;
            try
            {
                root = build();
            }
            finally
            {
                PlayerLoop.s_PrefabDepth--;
            }
            if (root != null)
            {
                List<GameObject> tree = new List<GameObject>();
                PlayerLoop.CollectTree(root, tree);
                for (int i = 0; i < tree.Count; i++)
                    tree[i].m_IsPrefab = true;
            }
            return root;
        }

        /// <summary>Registers what Resources.Load(path) returns.</summary>
        public static void RegisterResource(string path, Object obj)
        {
            PlayerLoop.s_Resources[path] = obj;
        }

        /// <summary>Sets an AnimationClip's length in seconds.</summary>
        public static void SetClipLength(AnimationClip clip, float seconds)
        {
            clip.m_Length = seconds;
        }

        /// <summary>
        /// One frame of 1/60 s: Start for new components, FixedUpdate, Update, coroutines, LateUpdate,
        /// tweens, end-of-frame destroys, then a pending scene load. Frame n after LoadFirstScene runs
        /// no earlier than n/60 s after it, so the wall clock keeps pace with Time.
        /// </summary>
        public static void RunFrame()
        {
            PlayerLoop.RunFrame();
        }

        /// <summary>Runs round(seconds * 60) frames.</summary>
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++)
                PlayerLoop.RunFrame();
        }

        public static void SetMousePosition(Vector2 screenPos)
        {
            Input.SetMousePosition(screenPos);
        }

        /// <summary>Holds or releases a mouse button (0-2); the next frame sees it down or up.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            Input.SetMouseButton(button, held);
        }

        /// <summary>GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
        }

        /// <summary>
        /// Sends a pointer event at screenPos to the enabled components implementing the matching
        /// IPointer*Handler on target or, when it has none, on its nearest ancestor that has one (as
        /// Unity's event system does). Nothing happens when target is inactive or destroyed.
        /// </summary>
        public static void SendPointer(GameObject target, PointerEventKind kind, Vector2 screenPos)
        {
            if (target == null || !target.IsLiveActive)
                return;
            PointerEventData data = new PointerEventData();
            data.position = screenPos;
            for (GameObject go = target; go != null; go = go.ParentObject)
            {
                List<Component> handlers = new List<Component>();
                for (int i = 0; i < go.m_Components.Count; i++)
                {
                    Component c = go.m_Components[i];
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.m_Enabled)
                        continue;
                    if (Handles(c, kind))
                        handlers.Add(c);
                }
                if (handlers.Count == 0)
                    continue;
                for (int i = 0; i < handlers.Count; i++)
                {
                    if (handlers[i].m_Destroyed)
                        continue;
                    try
                    {
                        Dispatch(handlers[i], kind, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                return;
            }
        }

        static bool Handles(Component c, PointerEventKind kind)
        {
            switch (kind)
            {
                case PointerEventKind.Enter: return c is IPointerEnterHandler;
                case PointerEventKind.Down: return c is IPointerDownHandler;
                case PointerEventKind.Up: return c is IPointerUpHandler;
                default: return c is IPointerClickHandler;
            }
        }

        static void Dispatch(Component c, PointerEventKind kind, PointerEventData data)
        {
            switch (kind)
            {
                case PointerEventKind.Enter: ((IPointerEnterHandler)c).OnPointerEnter(data); break;
                case PointerEventKind.Down: ((IPointerDownHandler)c).OnPointerDown(data); break;
                case PointerEventKind.Up: ((IPointerUpHandler)c).OnPointerUp(data); break;
                default: ((IPointerClickHandler)c).OnPointerClick(data); break;
            }
        }

        /// <summary>OnApplicationFocus(false), then OnApplicationPause(true), to every awake behaviour on an active object.</summary>
        public static void FocusLost()
        {
            PlayerLoop.Broadcast(m => m.OnApplicationFocus, new object[] { false });
            PlayerLoop.Broadcast(m => m.OnApplicationPause, new object[] { true });
        }

        /// <summary>OnApplicationQuit to every awake behaviour on an active object, then PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            PlayerLoop.Broadcast(m => m.OnApplicationQuit, null);
            PlayerPrefs.Save();
        }

        /// <summary>The live root objects (scene and DontDestroyOnLoad ones; not prefabs), in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects()
        {
            return PlayerLoop.s_Objects.FindAll(PlayerLoop.IsLiveRoot);
        }
    }
}
