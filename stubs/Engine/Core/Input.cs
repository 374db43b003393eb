// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchPhase. No devices here: the start (or a test) feeds keys, mouse
// and touches with the Feed* methods; "down"/"up" states last one frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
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
        public float pressure { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static Vector3 lastMouse;
        static bool hooked;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// No Feed method sets this, so it stays zero and the "Mouse ScrollWheel" axis in GetAxis
        /// always gives 0 in this stub; in Unity it holds the scroll wheel's movement for the
        /// frame.
        /// </summary>
        public static Vector2 mouseScrollDelta { get; private set; }
        public static bool simulateMouseWithTouches { get; set; } = true;

        static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.OnFrameEnd += EndFrame;
            EngineLoop.OnReset += Clear;
        }

        // ---- feeding (the start's commands, tests) ----
        public static void FeedKey(KeyCode key, bool pressed)
        {
            Hook();
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }
        public static void FeedMouseButton(int button, bool pressed) => FeedKey(KeyCode.Mouse0 + button, pressed);
        public static void FeedMousePosition(Vector2 position) { Hook(); mousePosition = new Vector3(position.x, position.y, 0); }
        /// <summary>Sets one finger; its deltaPosition is taken from its last position. Ended/Canceled touches go after the frame.</summary>
        public static void FeedTouch(int fingerId, Vector2 position, TouchPhase phase, int tapCount = 1)
        {
            Hook();
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            Vector2 last = i >= 0 ? touchList[i].position : position;
            var touch = new Touch { fingerId = fingerId, position = position, rawPosition = position, deltaPosition = position - last, deltaTime = Time.deltaTime, tapCount = tapCount, phase = phase, pressure = 1 };
            if (i >= 0) touchList[i] = touch; else touchList.Add(touch);
            if (!simulateMouseWithTouches || fingerId != 0) return; // the first finger is also the mouse, as on a device
            mousePosition = new Vector3(position.x, position.y, 0);
            if (phase == TouchPhase.Began || phase == TouchPhase.Ended || phase == TouchPhase.Canceled) FeedMouseButton(0, phase == TouchPhase.Began);
        }

        static void EndFrame()
        {
            down.Clear(); up.Clear();
            mouseScrollDelta = Vector2.zero;
            lastMouse = mousePosition;
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                var t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); touchList.Clear();
            mousePosition = lastMouse = Vector3.zero; mouseScrollDelta = Vector2.zero;
        }

        // ---- reading (the code) ----
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// The name is parsed as a KeyCode enum name, ignoring case, and an unknown name gives
        /// false; Unity takes names such as "left shift" and throws ArgumentException for an
        /// unknown one.
        /// </summary>
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse(name, true, out KeyCode k) && GetKeyDown(k);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool anyKey => held.Count > 0;

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return (mousePosition.x - lastMouse.x) * 0.1f;
                case "Mouse Y": return (mousePosition.y - lastMouse.y) * 0.1f;
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                // This jumps straight to -1, 0 or 1, like Unity's GetAxisRaw; Unity's default
                // Horizontal and Vertical axes ease toward that value over several frames.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
            return touchList[index];
        }
    }
}
