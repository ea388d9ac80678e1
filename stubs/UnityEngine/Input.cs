// Stand-in for the Unity engine's input (UnityEngine): the mouse (position, buttons 0-2 held, down
// and up for each frame) and key presses, all set by the host through EngineDriver. There is no
// touchscreen: Input.touches is empty. Touch keeps Unity's private field names, which
// SwipeInput.TouchCreator sets by reflection.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        E = 101,
        U = 117,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264
    }

    /// <summary>
    /// Unity's TouchPhase also has Canceled (4), which this stub leaves out.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3
    }

    /// <summary>
    /// Unity's Touch has more fields and properties (pressure, radius, type and others), and its
    /// properties can be set; this stub has only the fields below, each read through a get-only
    /// property.
    /// </summary>
    public struct Touch
    {
        // Written by reflection (SwipeInput.TouchCreator), as in Unity.
#pragma warning disable 0649
        private int m_FingerId;
        private Vector2 m_Position;
        private Vector2 m_RawPosition;
        private Vector2 m_PositionDelta;
        private float m_TimeDelta;
        private int m_TapCount;
        private TouchPhase m_Phase;
#pragma warning restore 0649

        public int fingerId
        {
            get { return m_FingerId; }
        }

        public Vector2 position
        {
            get { return m_Position; }
        }

        public Vector2 rawPosition
        {
            get { return m_RawPosition; }
        }

        public Vector2 deltaPosition
        {
            get { return m_PositionDelta; }
        }

        public float deltaTime
        {
            get { return m_TimeDelta; }
        }

        public int tapCount
        {
            get { return m_TapCount; }
        }

        public TouchPhase phase
        {
            get { return m_Phase; }
        }
    }

    /// <summary>
    /// Unity's Input also offers GetKey, GetKeyUp, GetAxis, GetTouch and touchCount; this stub has
    /// only the members below, and BeginFrame and ResetState are its own, not Unity's.
    /// </summary>
    public static class Input
    {
        const int ButtonCount = 3;

        static Vector3 s_MousePosition = new Vector3(0f, 0f, 0f);
        static readonly bool[] s_Held = new bool[ButtonCount];
        static readonly bool[] s_PressedSinceFrame = new bool[ButtonCount];
        static readonly bool[] s_ReleasedSinceFrame = new bool[ButtonCount];
        static readonly bool[] s_HeldThisFrame = new bool[ButtonCount];
        static readonly bool[] s_DownThisFrame = new bool[ButtonCount];
        static readonly bool[] s_UpThisFrame = new bool[ButtonCount];
        static HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeysThisFrame = new HashSet<KeyCode>();

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static bool GetMouseButton(int button)
        {
            return button >= 0 && button < ButtonCount && s_HeldThisFrame[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button >= 0 && button < ButtonCount && s_DownThisFrame[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button >= 0 && button < ButtonCount && s_UpThisFrame[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysThisFrame.Contains(key);
        }

        internal static void SetMousePosition(Vector2 position)
        {
            s_MousePosition = new Vector3(position.x, position.y, 0f);
        }

        internal static void SetMouseButton(int button, bool held)
        {
            if (button < 0 || button >= ButtonCount || s_Held[button] == held)
                return;
            if (held)
                s_PressedSinceFrame[button] = true;
            else
                s_ReleasedSinceFrame[button] = true;
            s_Held[button] = held;
        }

        internal static void PressKey(KeyCode key)
        {
            s_PendingKeys.Add(key);
        }

        /// <summary>Takes the changes made since the last frame as this frame's state.</summary>
        internal static void BeginFrame()
        {
            for (int i = 0; i < ButtonCount; i++)
            {
                s_HeldThisFrame[i] = s_Held[i];
                s_DownThisFrame[i] = s_PressedSinceFrame[i];
                s_UpThisFrame[i] = s_ReleasedSinceFrame[i];
                s_PressedSinceFrame[i] = false;
                s_ReleasedSinceFrame[i] = false;
            }
            s_KeysThisFrame = s_PendingKeys;
            s_PendingKeys = new HashSet<KeyCode>();
        }

        internal static void ResetState()
        {
            for (int i = 0; i < ButtonCount; i++)
            {
                s_Held[i] = false;
                s_PressedSinceFrame[i] = false;
                s_ReleasedSinceFrame[i] = false;
                s_HeldThisFrame[i] = false;
                s_DownThisFrame[i] = false;
                s_UpThisFrame[i] = false;
            }
            s_PendingKeys = new HashSet<KeyCode>();
            s_KeysThisFrame = new HashSet<KeyCode>();
        }
    }
}
