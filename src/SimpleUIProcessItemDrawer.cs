/*
 * Item drawer whose Initialize, Refresh and OnGetSupplement overrides do nothing with the calls
 * they receive.
 */
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;

public class SimpleUIProcessItemDrawer : UIProcessItemDrawer
{
    public override void Initialize(object _stock)
    {   
    }

    public override void Refresh()
    {   
    }

    public override void OnGetSupplement()
    {
    }


}
