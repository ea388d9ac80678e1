/*
 * Defines the settings notification dialog and its notification type. The dialog sizes itself from
 * its background holder, runs an empty Refresh before opening, logs its lifecycle hooks, and can
 * hand a URL to URIOpener. NSettings stores the DateTime it is built with, is clearable, never
 * expires, and stays on reset and exit.
 */
using UnityEngine;

public class NSettingsDialog : InGameNotificationDialog<NSettings>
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

    /// <summary>
    /// Takes the URL from the caller, such as a button event, and passes it straight to URIOpener.
    /// </summary>
    public void OpenURL (string url)
    {
        URIOpener.OpenURI(url);
    }
}

public class NSettings : InGameNotification
{
    public System.DateTime parameter;
    public NSettings (System.DateTime d)
    {
        parameter = d;
    }

    public override System.DateTime Expiration => base.Expiration;
    public override bool IsClearable => true;
    public override IGN Type => IGN.Settings;
    public override bool RemoveOnReset => false;
    public override bool RemoveOnExit => false;
    public override bool HasExpiration => false;

    public override void OnCreated ()
    {
        base.OnCreated();
        Debug.Log("NSettingsCreated");
    }
}
