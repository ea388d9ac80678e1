using UnityEngine;

/// <summary>
/// An entry of the notification list. Its dialog is a child object.
/// </summary>
public class UIInGameNotificationItem : MonoBehaviour
{
    public InGameNotificationDialog dialog;

    /// <summary>
    /// The manager and the canvas are handed over before the notification, so the dialog has both
    /// when OnIGNHasBeenSet runs.
    /// </summary>
    public void Init(InGameNotification ign, InGameNotificationManager ignManager, Transform dialogCanvas)
    {
        dialog.SetInGameNotificationManager(ignManager);
        dialog.SetDialogCanvas(dialogCanvas);
        dialog.SetInGameNotification(ign);
    }
}
