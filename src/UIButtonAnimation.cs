using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The animated parts of a UIAnimButton. A struct: each pointer event copies the inspector value
/// and sets eventData on the copy only.
/// </summary>
[Serializable]
public struct UIAnimButtonEventArgs
{
    public RectTransform rootRect;
    public Image backgroundImage;
    [NonSerialized]
    public PointerEventData eventData;
}

/// <summary>
/// Animation callbacks of a UIAnimButton, one per pointer transition; any may be left null.
/// </summary>
public class UIButtonAnimation
{
    public Action<UIAnimButtonEventArgs> onPointerClick;
    public Action<UIAnimButtonEventArgs> onPointerDown;
    public Action<UIAnimButtonEventArgs> onPointerUp;
    public Action<UIAnimButtonEventArgs> onHovered;
    public Action<UIAnimButtonEventArgs> onUnhovered;
}
