// Stand-in for the Unity engine's scenes and resources (UnityEngine.SceneManagement, UnityEngine):
// Scene, SceneManager.LoadScene (done at the end of the frame by the player loop) and Resources.Load,
// which returns what the host registered through EngineDriver.RegisterResource.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        /// <summary>The scene's name; "DontDestroyOnLoad" for kept objects, null for prefabs.</summary>
        public string name
        {
            get { return m_Name; }
        }
    }

    public class SceneManager
    {
        /// <summary>At the end of the frame, destroys the scene's objects and builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.s_PendingScene = sceneName;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The object registered under path (a GameObject's component when T is a component), or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object found;
            if (path == null || !PlayerLoop.s_Resources.TryGetValue(path, out found) || found == null)
                return null;
            T typed = found as T;
            if (typed != null)
                return typed;
            GameObject go = found as GameObject;
            if (go != null)
                return go.GetComponent<T>();
            return null;
        }
    }
}
