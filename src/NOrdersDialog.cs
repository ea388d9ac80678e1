/*
 * Defines the orders notification dialog and its notification type. The dialog sizes itself from
 * its background holder when the notification is set, logs its lifecycle hooks, and closes through
 * Close(false). NOrders is clearable, has no expiration, and stays on reset and exit.
 */
using UnityEngine;

public class NOrdersDialog : InGameNotificationDialog<NOrders>
{
    public RectTransform dialogBackgroundHolder;
    
    protected override void OnAboutToOpen()
    {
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

    /// <summary>
    /// Parameterless overload, so a UI event can close the dialog with false.
    /// </summary>
    public void Close ()
    {
        Close(false);
    }
}

public class NOrders : InGameNotification
{
    public override System.DateTime Expiration => base.Expiration;
    public override bool IsClearable => true;
    public override IGN Type => IGN.Orders;
    public override bool RemoveOnReset => false;
    public override bool RemoveOnExit => false;
    public override bool HasExpiration => false;

    public override void OnCreated()
    {
        base.OnCreated();
        Debug.Log("NSettingsCreated");
    }
}
