using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Small helpers the scene builders share: make objects, add components and, at the end of a
/// build, fill the serialized engine-typed fields that were left unset with blank placeholders
/// (art, rects, texts, images), as a scene in the editor would have them.
/// </summary>
public static class Kit
{
    static readonly Stack<List<Component>> tracked = new Stack<List<Component>>();

    /// <summary>Builds scene objects; blank fields of the components added inside are filled at the end.</summary>
    public static void Build(Action build)
    {
        tracked.Push(new List<Component>());
        try
        {
            build();
            FillBlanks(tracked.Peek());
        }
        finally
        {
            tracked.Pop();
        }
    }

    /// <summary>Builds a prefab (a template for Instantiate) with blank fields filled.</summary>
    public static GameObject Prefab(string name, Action<GameObject> build)
    {
        return EngineDriver.BuildPrefab(() =>
        {
            GameObject root = null;
            Build(() =>
            {
                root = new GameObject(name);
                build(root);
            });
            return root;
        });
    }

    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI object: a RectTransform at anchoredPosition with the given size.</summary>
    public static RectTransform UI(string name, Transform parent, Vector2 anchoredPosition, Vector2 size)
    {
        GameObject go = Obj(name, parent);
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.anchoredPosition = anchoredPosition;
        rect.sizeDelta = size;
        return rect;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T c = go.AddComponent<T>();
        if (tracked.Count > 0)
            tracked.Peek().Add(c);
        return c;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Add<T>(Obj(name, parent));
    }

    static void FillBlanks(List<Component> components)
    {
        for (int i = 0; i < components.Count; i++)
        {
            Component c = components[i];
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetCustomAttribute<HideInInspector>() != null)
                        continue;
                    UnityEngine.Object current = f.GetValue(c) as UnityEngine.Object;
                    if (current != null)
                        continue;
                    object blank = Blank(f.FieldType, f.Name, c.transform);
                    if (blank != null)
                        f.SetValue(c, blank);
                }
            }
        }
    }

    /// <summary>
    /// A blank engine object for a field type: data objects are made new, components get a child
    /// object of their own. The game's own components are never made up: those are wired by hand.
    /// </summary>
    static object Blank(Type type, string name, Transform owner)
    {
        if (type == typeof(GameObject))
            return Obj(name, owner);
        if (type == typeof(Transform))
            return Obj(name, owner).transform;
        if (type == typeof(RectTransform))
            return UI(name, owner, new Vector2(0f, 0f), new Vector2(100f, 100f));
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type) || type.IsAbstract)
            return null;
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.Assembly != typeof(Component).Assembly || type == typeof(Camera))
                return null;
            GameObject child = Obj(name, owner);
            return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(child, null);
        }
        if (type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        return null;
    }
}
