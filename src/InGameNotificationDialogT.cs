using UnityEngine;

/// <summary>
/// Dialog for one notification type. It sits under its UIInGameNotificationItem; opening moves it to
/// the dialog canvas and closing returns it to the item. The open and close motion is done by an
/// IGNDialogBaseTween on the same object, when there is one.
/// </summary>
public abstract class InGameNotificationDialog<T> : InGameNotificationDialog where T : InGameNotification
{
    protected T inGameNotification;

    // The item's transform while the dialog is open, null while it is closed.
    private Transform returnParent;

    public override void SetInGameNotification(InGameNotification ign)
    {
        inGameNotification = (T)ign;
        OnIGNHasBeenSet();
    }

    public override InGameNotification GetInGameNotification()
    {
        return inGameNotification;
    }

    public void Open()
    {
        OnAboutToOpen();

        // A second open while open keeps the parent recorded by the first.
        if (returnParent == null)
        {
            returnParent = transform.parent;
            if (dialogCanvas != null)
                transform.SetParent(dialogCanvas);
        }

        var tween = GetComponent<IGNDialogBaseTween>();
        if (tween != null)
            tween.OpenDialogTween(customSize);

        OnOpened();
    }

    /// <summary>
    /// Closes and returns the dialog to its item. The item is then destroyed when destroyOnFinish is
    /// set or the notification's RemoveOnExit is true.
    /// </summary>
    public void Close(bool destroyOnFinish)
    {
        var tween = GetComponent<IGNDialogBaseTween>();
        if (tween != null)
            tween.CloseDialogTween();

        if (ignManager != null)
            ignManager.inGameNotificationList.FadeBackground(false, 0.3f);

        OnAboutToReturn();

        if (returnParent != null)
        {
            transform.SetParent(returnParent);
            returnParent = null;
        }

        OnReturned();

        if (destroyOnFinish || (inGameNotification != null && inGameNotification.RemoveOnExit))
        {
            OnRemovedFromList();

            var item = transform.parent != null ? transform.parent.GetComponent<UIInGameNotificationItem>() : null;
            Destroy(item != null ? item.gameObject : gameObject);
        }
    }

    protected abstract void OnAboutToOpen();
    protected abstract void OnAboutToReturn();
    protected abstract void OnIGNHasBeenSet();
    protected abstract void OnOpened();
    protected abstract void OnRemovedFromList();
    protected abstract void OnReturned();
}
