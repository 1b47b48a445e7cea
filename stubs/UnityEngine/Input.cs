// Stand-in for Unity's Input: keys, mouse and one touch, fed by the typed device commands that
// UnityEngine.StandIn.Engine applies at the start of each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        internal static Touch? s_Touch;
        internal static Vector3 s_Mouse;
        internal static bool s_ReleaseNext;
        static readonly List<KeyCode> s_ReleaseKeys = new List<KeyCode>();

        /// <summary>
        /// Only one touch is ever held here, so this is 0 or 1 and GetTouch accepts only index 0.
        /// Unity reports every finger on the screen.
        /// </summary>
        public static int touchCount => s_Touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !s_Touch.HasValue) throw new ArgumentException("Index out of bounds.");
            return s_Touch.Value;
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        internal static KeyCode KeyFromName(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name.ToLowerInvariant())
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // Start of a frame: last frame's one-frame states end.
        internal static void BeginFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in s_ReleaseKeys) { s_Held.Remove(k); s_Up.Add(k); }
            s_ReleaseKeys.Clear();
            if (s_Touch.HasValue)
            {
                Touch t = s_Touch.Value;
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) s_Touch = null;
                else if (s_ReleaseNext) EndTouch();
                else { t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero; s_Touch = t; }
            }
            s_ReleaseNext = false;
        }

        internal static void TapKey(KeyCode k)
        {
            s_Held.Add(k);
            s_Down.Add(k);
            s_ReleaseKeys.Add(k);
        }

        internal static void BeginTouch(Vector2 p)
        {
            s_Mouse = p;
            s_Touch = new Touch { fingerId = 0, position = p, rawPosition = p, phase = TouchPhase.Began, tapCount = 1, deltaTime = Time.deltaTime };
            s_Held.Add(KeyCode.Mouse0);
            s_Down.Add(KeyCode.Mouse0);
        }

        internal static void MoveTouch(Vector2 p)
        {
            Vector2 old = s_Mouse;
            s_Mouse = p;
            if (!s_Touch.HasValue) return;
            Touch t = s_Touch.Value;
            t.deltaPosition = p - old;
            t.position = p;
            t.phase = TouchPhase.Moved;
            t.deltaTime = Time.deltaTime;
            s_Touch = t;
        }

        internal static void EndTouch()
        {
            if (s_Touch.HasValue)
            {
                Touch t = s_Touch.Value;
                t.phase = TouchPhase.Ended;
                t.deltaPosition = Vector2.zero;
                s_Touch = t;
            }
            if (s_Held.Remove(KeyCode.Mouse0)) s_Up.Add(KeyCode.Mouse0);
        }

        internal static void Clear()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_ReleaseKeys.Clear();
            s_Touch = null; s_Mouse = Vector3.zero; s_ReleaseNext = false;
        }
    }
}
