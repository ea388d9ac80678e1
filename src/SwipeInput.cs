/*
 * Turns the first active touch, or the left mouse button emulated as a touch, into swipe and
 * long-press events. DetectSwipe runs each frame: a Began touch resets the tracked SwipeAction,
 * Moved and Stationary frames update its duration and distances and can fire onLongPress once, and
 * Ended fires onSwipe if the finger ended far enough away and no long press happened. GetTouches
 * builds the emulated touch with TouchCreator, which writes Touch's private fields by reflection.
 * Initialize must run first to set instance and scale the swipe threshold.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SwipeInput : MonoBehaviour
{
    public static SwipeInput instance;
    public Action<SwipeAction> onSwipe;
    public Action<SwipeAction> onLongPress;

    /// <summary>
    /// Minimum travel in screen pixels, before Initialize scales it.
    /// </summary>
    [Range(0, 200)]
    public float minSwipeLength = 100f;
    public float longPressDuration = 0.5f;

    Vector2 currentSwipe;
    /// <summary>
    /// Tracks one gesture at a time; a new Began touch overwrites it.
    /// </summary>
    SwipeAction currentSwipeAction = new SwipeAction();

    static TouchCreator lastFakeTouch;

    public void Initialize()
    {
        instance = this;
        // Scales the threshold with canvas width against a 350 reference, so a 700-wide canvas
        // turns 100 into 200. Each further call to Initialize scales it again.
        minSwipeLength *= FUtils.ActualCanvasSize().x / 350f;
    }
    void Update()
    {
        DetectSwipe();
    }

    public void DetectSwipe()
    {
        var touches = GetTouches();
        if (touches.Count > 0)
        {
            // Only the first touch is read; the emulated mouse touch is appended after real ones,
            // so a real touch wins.
            Touch t = touches[0];
            if (t.phase == TouchPhase.Began)
                ResetCurrentSwipeAction(t);
            if (t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
            {
                UpdateCurrentSwipeAction(t);
                // Uses longestDistance, so a finger that strayed past the threshold and came back
                // does not count: with threshold 100 and duration 0.5, holding 0.6 s within 40 px
                // fires once, and longPress then blocks both a repeat and a swipe on release.
                if (!currentSwipeAction.longPress && currentSwipeAction.duration > longPressDuration && currentSwipeAction.longestDistance < minSwipeLength)
                {
                    currentSwipeAction.direction = SwipeDirection.None;
                    currentSwipeAction.longPress = true;
                    if (onLongPress != null)
                        onLongPress(currentSwipeAction);
                    return;
                }
            }
            if (t.phase == TouchPhase.Ended)
            {
                UpdateCurrentSwipeAction(t);
                // Uses the final distance, not the longest: a drag 150 px out and back to 30 px is
                // no swipe.
                if (currentSwipeAction.distance >= minSwipeLength && !currentSwipeAction.longPress)
                {
                    currentSwipeAction.direction = GetSwipeDirection(currentSwipe);
                    if (onSwipe != null)
                        onSwipe(currentSwipeAction);
                }
                else
                {
                    currentSwipeAction.direction = SwipeDirection.None;
                }
            }
        }
    }

    void ResetCurrentSwipeAction(Touch t)
    {
        currentSwipeAction.duration = 0;
        currentSwipeAction.distance = 0;
        currentSwipeAction.longestDistance = 0f;
        currentSwipeAction.longPress = false;
        currentSwipeAction.startPosition = new Vector2(t.position.x, t.position.y);
        // Time.time is scaled game time, so duration stops growing while timeScale is 0.
        currentSwipeAction.startTime = Time.time;
        currentSwipeAction.endPosition = currentSwipeAction.startPosition;
        currentSwipeAction.endTime = currentSwipeAction.startTime;
    }

    void UpdateCurrentSwipeAction(Touch t)
    {
        currentSwipeAction.endPosition = new Vector2(t.position.x, t.position.y);
        currentSwipeAction.endTime = Time.time;
        currentSwipeAction.duration = currentSwipeAction.endTime - currentSwipeAction.startTime;
        // The vector from the start to the current position; its angle picks the direction.
        currentSwipe = currentSwipeAction.endPosition - currentSwipeAction.startPosition;
        currentSwipeAction.rawDirection = currentSwipe;
        currentSwipeAction.direction = GetSwipeDirection(currentSwipe);
        currentSwipeAction.distance = Vector2.Distance(currentSwipeAction.startPosition, currentSwipeAction.endPosition);
        // longestDistance is the farthest the touch has been from its start during this gesture.
        if (currentSwipeAction.distance > currentSwipeAction.longestDistance)
            currentSwipeAction.longestDistance = currentSwipeAction.distance;
    }

    SwipeDirection GetSwipeDirection(Vector2 direction)
    {
        // The angle from up is 0 to 180 on either side, so the sign of x picks the side. Each
        // sector is 45 degrees wide. x equal to 0 takes the left branch, and exactly 180 is Down.
        float a = Vector2.Angle(Vector2.up, direction.normalized);
        SwipeDirection dir = SwipeDirection.None;
        if(direction.x > 0)
        {
            if (a < 22.5) dir = SwipeDirection.Up;
            else if (a < 67.5) dir = SwipeDirection.UpRight;
            else if (a < 112.5) dir = SwipeDirection.Right;
            else if (a < 157.5) dir = SwipeDirection.DownRight;
            else if (a <= 180) dir = SwipeDirection.Down;
        }
        else
        {
            if (a < 22.5) dir = SwipeDirection.Up;
            else if (a < 67.5) dir = SwipeDirection.UpLeft;
            else if (a < 112.5) dir = SwipeDirection.Left;
            else if (a < 157.5) dir = SwipeDirection.DownLeft;
            else if (a <= 180) dir = SwipeDirection.Down;
        }

        return dir;
    }

    /// <summary>
    /// Returns the real touches plus, while the left button is pressed, held or released this
    /// frame, one emulated touch with fingerId 0. The emulated touch is static and survives across
    /// calls, so deltaPosition is measured from the previous call's position.
    /// </summary>
    public static List<Touch> GetTouches()
    {
        List<Touch> touches = new List<Touch>();
        touches.AddRange(Input.touches);

        if (lastFakeTouch == null)
        {
            lastFakeTouch = new TouchCreator();
        }
        if (Input.GetMouseButtonDown(0))
        {
            lastFakeTouch.phase = TouchPhase.Began;
            lastFakeTouch.deltaPosition = new Vector2(0, 0);
            lastFakeTouch.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            lastFakeTouch.phase = TouchPhase.Ended;
            Vector2 currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = currentPos - lastFakeTouch.position;
            lastFakeTouch.position = currentPos;
            lastFakeTouch.fingerId = 0;
        }
        else if (Input.GetMouseButton(0))
        {
            lastFakeTouch.phase = TouchPhase.Moved;
            Vector2 currentPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            lastFakeTouch.deltaPosition = currentPos - lastFakeTouch.position;
            lastFakeTouch.position = currentPos;
            lastFakeTouch.fingerId = 0;
        }
        else
        {
            // With the button up, the emulated touch is dropped and a fresh one is created on the
            // next call.
            lastFakeTouch = null;
        }

        if (lastFakeTouch != null)
        {
            touches.Add(lastFakeTouch.Create());
        }
        return touches;
    }

    public class TouchCreator
    {
        /// <summary>
        /// Touch is a struct, so it is boxed: FieldInfo.SetValue changes this one boxed copy, and
        /// Create unboxes a copy of its current state.
        /// </summary>
        object touch = new Touch();
        static BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        static Dictionary<string, System.Reflection.FieldInfo> fields = new Dictionary<string, System.Reflection.FieldInfo>();

        /// <summary>
        /// Caches Touch's private instance fields once, keyed by name; each setter looks up its
        /// field by an exact name, so a name that is not present throws KeyNotFoundException.
        /// </summary>
        static TouchCreator()
        {
            foreach (var field in typeof(Touch).GetFields(flags))
            {
                fields.Add(field.Name, field);
            }
        }

        public float deltaTime
        {
            get { return ((Touch)touch).deltaTime; }
            set { fields["m_TimeDelta"].SetValue(touch, value); }
        }

        public int tapCount
        {
            get { return ((Touch)touch).tapCount; }
            set { fields["m_TapCount"].SetValue(touch, value); }
        }

        public TouchPhase phase
        {
            get { return ((Touch)touch).phase; }
            set { fields["m_Phase"].SetValue(touch, value); }
        }

        public Vector2 deltaPosition
        {
            get { return ((Touch)touch).deltaPosition; }
            set { fields["m_PositionDelta"].SetValue(touch, value); }
        }

        public int fingerId
        {
            get { return ((Touch)touch).fingerId; }
            set { fields["m_FingerId"].SetValue(touch, value); }
        }

        public Vector2 position
        {
            get { return ((Touch)touch).position; }
            set { fields["m_Position"].SetValue(touch, value); }
        }

        public Vector2 rawPosition
        {
            get { return ((Touch)touch).rawPosition; }
            set { fields["m_RawPosition"].SetValue(touch, value); }
        }

        public Touch Create()
        {
            return (Touch)touch;
        }
    }
}
