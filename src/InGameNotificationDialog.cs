/*
 * Abstract base for notification dialogs built on UpgradeDialogTween: subclasses store and return
 * their notification, while the manager and canvas transform are injected through setters into
 * protected fields for subclasses.
 */
using DG.Tweening;
using UnityEngine;


public abstract class InGameNotificationDialog : UpgradeDialogTween
{
    protected InGameNotificationManager ignManager;
    protected Transform dialogCanvas;


    public abstract void SetInGameNotification(InGameNotification ign);
    public abstract InGameNotification GetInGameNotification();

    public void SetInGameNotificationManager(InGameNotificationManager ignManager)
    {
        this.ignManager = ignManager;
    }

    public void SetDialogCanvas(Transform dialogCanvas)
    {
        this.dialogCanvas = dialogCanvas;
    }
}
