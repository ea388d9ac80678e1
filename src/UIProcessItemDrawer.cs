/*
 * Base drawer for one stock slot, with empty virtual hooks that UIProcessDrawer calls on every
 * slot.
 */
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;

public class UIProcessItemDrawer : MonoBehaviour
{
    
    public virtual void Initialize(object _stock) 
    {
    }

    public virtual void TickUpdate() { }

    public virtual void Refresh() { }

    public virtual void OnGetSupplement() { }
}
