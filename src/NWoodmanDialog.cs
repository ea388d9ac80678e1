/*
 * Defines the woodman notification dialog and its notification type. The dialog sizes itself from
 * its background holder, runs an empty Refresh before opening, logs its lifecycle hooks, and
 * closes with Close(false). NWoodman ignores its DateTime argument, is clearable and never
 * expires, and unlike the settings notification it is removed on exit.
 */
using UnityEngine;

public class NWoodmanDialog : InGameNotificationDialog<NWoodman>
{
    public RectTransform dialogBackgroundHolder;

    private void Refresh () { }

    protected override void OnAboutToOpen()
    {
        Refresh();
        Debug.Log("OnNSettingsAboutToOpen");
    }

    protected override void OnAboutToReturn()
    {
        Debug.Log("OnNSettingsAboutToReturn");
    }

    /// <summary>
    /// Copies the background rect size into customSize once the notification is set.
    /// </summary>
    protected override void OnIGNHasBeenSet()
    {
        customSize = dialogBackgroundHolder.rect.size;
    }

    protected override void OnOpened()
    {
        Debug.Log("OnNSettingsOpened");
    }

    protected override void OnRemovedFromList()
    {
        Debug.Log("OnNSettingsRemovedFromList");
    }

    protected override void OnReturned()
    {
        Debug.Log("OnNSettingsReturned");
    }

    public void Close ()
    {
        Close(false);
    }
}

public class NWoodman : InGameNotification
{
    public NWoodman (System.DateTime d)
    { }

    public override System.DateTime Expiration => base.Expiration;
    public override bool IsClearable => true;
    public override IGN Type => IGN.Woodman;
    public override bool RemoveOnReset => false;
    public override bool RemoveOnExit => true;
    public override bool HasExpiration => false;

    public override void OnCreated ()
    {
        base.OnCreated();
        Debug.Log("NWoodmanCreated");
    }
}
