/*
 * Forwards Unity's pointer down, up, click, enter and exit callbacks to public Action fields, so
 * listeners can subscribe without implementing the event interfaces. Unassigned fields are skipped
 * by the null-conditional invoke, and the handlers are virtual so subclasses can extend them.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System;

public class SimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Action<PointerEventData> OnPointerDownEvent;
    public Action<PointerEventData> OnPointerUpEvent;
    public Action<PointerEventData> OnPointerClickEvent;
    public Action<PointerEventData> OnPointerEnterEvent;
    public Action<PointerEventData> OnPointerExitEvent;
    
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        OnPointerClickEvent?.Invoke(eventData);
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
		OnPointerDownEvent?.Invoke(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEnterEvent?.Invoke(eventData);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        OnPointerExitEvent?.Invoke(eventData);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUpEvent?.Invoke(eventData);
    }
}
