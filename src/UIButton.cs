/*
 * Tracks a small none, hovered and pressed state from pointer callbacks and raises C# events for
 * down, up, click, hover and unhover, plus a UnityEvent on click. Hover events are held back while
 * pressed, and clicks are limited by clickDelay and isInteractable.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

public enum UIButtonState 
{
    none,
    hovered, 
    pressed
}

public class UIButton : SimpleButton 
{ 
    public UIButtonState state; 
    
    public Action<PointerEventData> OnDownEvent;
    public Action<PointerEventData> OnUpEvent;
    public Action<PointerEventData> OnClickEvent;
    public Action<PointerEventData> OnHoveredEvent;
    public Action<PointerEventData> OnUnhoveredEvent;     

    public UnityEvent OnClickUnityEvent;    

    public float clickDelay;

    public bool isInteractable = true;

    private float lastDelayedClickTime = float.MinValue;

    private bool cursorIsHovered;
    protected virtual void Awake()
    {
        Initialize();
    }

    protected virtual void Initialize() 
    {
        
    }

    protected virtual void Update() 
    {
        // Any left mouse release in a frame ends a press with null event data, so up and unhover
        // handlers must accept null. Whichever of this call and the event system's OnPointerUp
        // comes second finds the state no longer pressed.
        if (Input.GetMouseButtonUp(0))
        { 
            if (state == UIButtonState.pressed) 
            {
                OnPointerUp(null);
            }
        }
    }


    public override void OnPointerClick(PointerEventData eventData)
    {               
        if (!isInteractable) 
        {
            return;
        }

        // lastDelayedClickTime starts at float.MinValue, so the first click passes. With
        // clickDelay 0.5, clicks at 2.0 and 2.6 fire, but one at 2.3 is dropped.
        if (Time.time > lastDelayedClickTime + clickDelay)
        { 
            lastDelayedClickTime = Time.time;
            
            OnClickEvent?.Invoke(eventData);
            OnClickUnityEvent?.Invoke();

            state = UIButtonState.hovered;

        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    { 
        OnDownEvent?.Invoke(eventData);

        state = UIButtonState.pressed;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    { 
        cursorIsHovered = true;

        // Entering while pressed only records the hover; the hovered event waits, and OnPointerUp
        // then takes the hovered path.
        if (state == UIButtonState.pressed) 
        {
            return;
        }

        state = UIButtonState.hovered;

        OnHoveredEvent?.Invoke(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    { 
        cursorIsHovered = false;

        if (state == UIButtonState.pressed) 
        {
            return;
        }
        
        state = UIButtonState.none;

        OnUnhoveredEvent?.Invoke(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    { 
        if (state == UIButtonState.pressed) 
        {

            // When released over the button, the state moves to hovered and the up event fires
            // here, also when OnPointerClick then refuses the click.
            if (cursorIsHovered)
            { 
                state = UIButtonState.hovered;
                OnUpEvent?.Invoke(eventData);
                return;
            }


            // For a release away from the button, the state drops to none and the unhover event
            // stands in for the up event.
            state = UIButtonState.none;    

            OnUnhoveredEvent?.Invoke(eventData);


        } else 
        {
            state = UIButtonState.hovered;    

            OnUpEvent?.Invoke(eventData);
        }
    }
}
