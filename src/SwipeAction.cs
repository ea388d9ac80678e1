using UnityEngine;

/// <summary>
/// Eight 45-degree sectors around up; None for a press that is too short or a long press.
/// </summary>
public enum SwipeDirection
{
    None,
    Up,
    UpRight,
    Right,
    DownRight,
    Down,
    DownLeft,
    Left,
    UpLeft
}

/// <summary>
/// The touch SwipeInput is tracking. SwipeInput keeps one instance and updates it in place, so a
/// handler sees the same object on every event. Positions are in screen pixels, times in seconds.
/// </summary>
public class SwipeAction
{
    public SwipeDirection direction;
    public Vector2 rawDirection;
    public Vector2 startPosition;
    public Vector2 endPosition;
    public float startTime;
    public float endTime;
    public float duration;
    public float distance;
    public float longestDistance;
    public bool longPress;
}
