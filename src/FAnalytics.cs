/*
 * Checks Firebase dependencies asynchronously. If they are available, it keeps the default
 * FirebaseApp, flags success and logs a login event; otherwise it flags failure and logs the
 * dependency status as an error.
 */
using UnityEngine;
using Firebase.Analytics;
using Firebase;

public class FAnalytics : MonoBehaviour
{
    public static FAnalytics instance;
    bool initializedSuccessfully;
    Firebase.FirebaseApp app;
    
    public void Initialize()
    {
        instance = this;
        // instance is set at once, but initializedSuccessfully changes only when this continuation
        // runs after the check completes.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
         {
             var dependencyStatus = task.Result;

             if (dependencyStatus == Firebase.DependencyStatus.Available)
             {
              // Create and hold a reference to your FirebaseApp.
              app = Firebase.FirebaseApp.DefaultInstance;
                 initializedSuccessfully = true;
                 LogTestEvent();
             } else {
                 initializedSuccessfully = false;
                 UnityEngine.Debug.LogError(System.String.Format(
                 "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
             }
          });
    }

    public void LogTestEvent()
    {
        // Logs Firebase's predefined login event with no parameters.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }
    
}
