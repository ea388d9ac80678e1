using UnityEngine;

/// <summary>
/// Holds the one registered instance of T. GetSinglenton creates it on demand on a new object kept
/// across scene loads; GetSinglenton(false) only returns it, or null.
/// </summary>
public static class UnitySinglenton<T> where T : MonoBehaviour
{
    private static T instance;

    public static T GetSinglenton(bool createIfMissing = true)
    {
        // The engine's == treats a destroyed instance as null, so a destroyed one is replaced.
        if (instance == null)
        {
            if (!createIfMissing)
                return null;

            GameObject singlentonObject = new GameObject(typeof(T).Name);
            // Awake runs inside AddComponent and registers the instance through _Awake.
            T created = singlentonObject.AddComponent<T>();
            if (instance == null)
                instance = created;
            Object.DontDestroyOnLoad(singlentonObject);
        }

        return instance;
    }

    public static void _Awake(T singlenton)
    {
        instance = singlenton;
    }

    public static void _Destroy()
    {
        instance = null;
    }
}
