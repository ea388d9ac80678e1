/*
 * A UITab subclass whose Initialize does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class MainTab : UITab
{
    public void Initialize()
    {

    }
}
