// Stand-in for Firebase (Firebase, Firebase.Analytics). The analytics service is not rebuilt: the
// dependency check reports Available at once, and LogEvent prints and records the event.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        static readonly FirebaseApp defaultInstance = new FirebaseApp();

        FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance; }
        }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        static readonly List<string> loggedEvents = new List<string>();

        public static string EventLogin
        {
            get { return "login"; }
        }

        /// <summary>
        /// The events logged so far, oldest first (the stand-in's own).
        /// </summary>
        internal static IReadOnlyList<string> LoggedEvents
        {
            get
            {
                lock (loggedEvents)
                {
                    return loggedEvents.ToArray();
                }
            }
        }

        /// <summary>Prints and records the event. May be called off the main thread.</summary>
        public static void LogEvent(string name)
        {
            lock (loggedEvents)
            {
                loggedEvents.Add(name);
            }
            // Debug.Log is safe off the main thread and flushes each line.
            UnityEngine.Debug.Log("[Firebase] LogEvent " + name);
        }
    }
}
