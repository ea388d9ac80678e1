using UnityEngine;

/// <summary>
/// Creates notification items and opens their dialogs. A created item comes from
/// itemPrefabs[(int)ign.Type] and is placed under inGameNotificationList.
/// </summary>
public class InGameNotificationManager : MonoBehaviour
{
    public static InGameNotificationManager instance;

    public UIInGameNotificationList inGameNotificationList;
    public Transform dialogCanvas;

    /// <summary>
    /// Indexed by IGN value. Types whose dialogs are only reopened from scene items may stay empty.
    /// </summary>
    public UIInGameNotificationItem[] itemPrefabs;

    public void Initialize()
    {
        instance = this;
    }

    /// <summary>
    /// Second initialization phase, run after Initialize. The background starts hidden.
    /// </summary>
    public void OnStartInitalize()
    {
        inGameNotificationList.FadeBackground(false, 0f);
    }

    public T Create<T>(T ign) where T : InGameNotification
    {
        ign.OnCreated();

        var item = Instantiate(itemPrefabs[(int)ign.Type], inGameNotificationList.transform);
        item.Init(ign, this, dialogCanvas);

        OpenExistingNotificationItem<T>(item, null);
        return ign;
    }

    /// <summary>
    /// Opens the dialog of an item already in the scene. A null ign keeps the dialog's own
    /// notification.
    /// </summary>
    public void OpenExistingNotificationItem<T>(UIInGameNotificationItem item, T ign) where T : InGameNotification
    {
        var dialog = (InGameNotificationDialog<T>)item.dialog;
        dialog.SetInGameNotificationManager(this);

        if (ign != null)
            dialog.SetInGameNotification(ign);

        dialog.Open();
    }
}
