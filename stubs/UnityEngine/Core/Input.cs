// Stands in for Unity's Input: keys, mouse and one touch, fed by the host through Engine.PressKey /
// HoldKey / MoveMouse / TouchAt / LiftTouch and seen from the next Engine.Step on.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static HashSet<KeyCode> _previous = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _holding = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        static Vector2 _nextMouse;
        static bool _touchRequested;
        static Vector2 _touchRequestedAt;
        static bool _touching;
        static Touch _touch;

        /// <summary>
        /// The value is stored but changes nothing, since this stub only ever reports a single
        /// touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get; private set; }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
                throw new System.ArgumentException("Index out of bounds.");
            return _touch;
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _held.Contains(key) && !_previous.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        internal static void Press(KeyCode key)
        {
            _pressed.Add(key);
        }

        internal static void Hold(KeyCode key, bool held)
        {
            if (held)
                _holding.Add(key);
            else
                _holding.Remove(key);
        }

        internal static void Move(Vector2 position)
        {
            _nextMouse = position;
        }

        internal static void TouchAt(Vector2 position)
        {
            _touchRequested = true;
            _touchRequestedAt = position;
        }

        internal static void LiftTouch()
        {
            _touchRequested = false;
        }

        internal static void BeginFrame()
        {
            if (_touchRequested)
            {
                var phase = !_touching ? TouchPhase.Began
                    : _touch.position.x != _touchRequestedAt.x || _touch.position.y != _touchRequestedAt.y ? TouchPhase.Moved
                    : TouchPhase.Stationary;
                _touch = new Touch { position = _touchRequestedAt, phase = phase };
                _touching = true;
                touchCount = 1;
            }
            else if (_touching)
            {
                _touch = new Touch { position = _touch.position, phase = TouchPhase.Ended };
                _touching = false;
                touchCount = 1;
            }
            else
                touchCount = 0;
            _previous = _held;
            _held = new HashSet<KeyCode>(_holding);
            _held.UnionWith(_pressed);
            _pressed.Clear();
            mousePosition = new Vector3(_nextMouse.x, _nextMouse.y, 0f);
        }

        internal static void Reset()
        {
            _held = new HashSet<KeyCode>();
            _previous = new HashSet<KeyCode>();
            _holding.Clear();
            _pressed.Clear();
            _nextMouse = new Vector2(0f, 0f);
            mousePosition = new Vector3(0f, 0f, 0f);
            multiTouchEnabled = true;
            _touchRequested = false;
            _touching = false;
            touchCount = 0;
        }
    }

    /// <summary>
    /// Only position and phase exist here, whereas Unity's Touch also carries fingerId,
    /// deltaPosition, tapCount and further fields.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    // Unity's key codes (same values): the keys the game reads plus the common ones a host presses.
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }
}
