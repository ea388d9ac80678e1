/*
 * Opens a URL on Android: it parses the URL into an android.net.Uri, wraps it in an ACTION_VIEW
 * Intent, starts that Intent from Unity's current activity and then disposes each Java reference.
 * The AndroidJava classes work only on an Android player.
 */
using UnityEngine;

public static class URIOpener 
{
    public static void OpenURI (string url) 
    {
        AndroidJavaClass  uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", url);
        
        AndroidJavaClass  intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent", intentClass.GetStatic<string> ("ACTION_VIEW"), uriObject);

        AndroidJavaClass  unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

        currentActivity.Call ("startActivity", intentObject);

        currentActivity.Dispose();
        unity.Dispose();
        intentObject.Dispose();
        intentClass.Dispose();
        uriObject.Dispose();
        uriClass.Dispose();
    }
}
