using UnityEngine;

/// <summary>
/// Base of the notification dialogs. customSize is the size a dialog opens to; each dialog reads it
/// from its background holder when its notification is set.
/// </summary>
public class UpgradeDialogTween : MonoBehaviour
{
    protected Vector2 customSize;
}
