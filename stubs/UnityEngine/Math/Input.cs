// Stand-in for UnityEngine's Input, KeyCode, Touch and TouchPhase (engine not present): reads values that host/tests set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Menu = 319, Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        // A button/key pressed or released by a setter reads as Down/Up during the next frame only.
        class State { public bool held; public int changedFrame = int.MinValue; }

        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Dictionary<string, State> s_Buttons = new Dictionary<string, State>();
        static readonly Dictionary<KeyCode, State> s_Keys = new Dictionary<KeyCode, State>();
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        // ---- host/test setters ----
        public static void SetAxis(string name, float value) => s_Axes[name] = value;
        public static void SetButton(string name, bool down) => Set(s_Buttons, name, down);
        public static void SetKey(KeyCode key, bool down) => Set(s_Keys, key, down);
        public static void SetMouseButton(int button, bool down) => SetKey(KeyCode.Mouse0 + button, down);
        public static void SetMousePosition(Vector3 p) => mousePosition = p;
        public static void SetAcceleration(Vector3 a) => acceleration = a;
        public static void SetTouches(params Touch[] touches) => s_Touches = touches ?? new Touch[0];
        public static void ResetInputAxes()
        {
            s_Axes.Clear(); s_Buttons.Clear(); s_Keys.Clear(); s_Touches = new Touch[0];
            mousePosition = Vector3.zero; acceleration = Vector3.zero;
        }

        static void Set<T>(Dictionary<T, State> d, T k, bool down)
        {
            if (!d.TryGetValue(k, out var s)) d[k] = s = new State();
            if (s.held == down) return;
            s.held = down;
            s.changedFrame = Time.frameCount;
        }
        static bool Held<T>(Dictionary<T, State> d, T k) => d.TryGetValue(k, out var s) && s.held;
        static bool Changed<T>(Dictionary<T, State> d, T k, bool to) => d.TryGetValue(k, out var s) && s.held == to && Time.frameCount == s.changedFrame + 1;

        // ---- reads ----
        public static float GetAxis(string name) => s_Axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// Only -1, 0 or 1 come back here, as the sign of the value set through SetAxis. Unity's
        /// GetAxisRaw passes a joystick's in-between values through unchanged.
        /// </summary>
        public static float GetAxisRaw(string name) { float v = GetAxis(name); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
        /// <summary>
        /// A button name never passed to SetButton reads as false here, and an axis never set reads
        /// as 0 in GetAxis. Unity throws ArgumentException for names that are not set up in its
        /// input manager.
        /// </summary>
        public static bool GetButton(string name) => Held(s_Buttons, name);
        public static bool GetButtonDown(string name) => Changed(s_Buttons, name, true);
        public static bool GetButtonUp(string name) => Changed(s_Buttons, name, false);
        public static bool GetKey(KeyCode k) => Held(s_Keys, k);
        public static bool GetKeyDown(KeyCode k) => Changed(s_Keys, k, true);
        public static bool GetKeyUp(KeyCode k) => Changed(s_Keys, k, false);
        public static bool GetKey(string name) => GetKey(ToKey(name));
        public static bool GetKeyDown(string name) => GetKeyDown(ToKey(name));
        public static bool GetKeyUp(string name) => GetKeyUp(ToKey(name));
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static bool anyKey { get { foreach (var s in s_Keys.Values) if (s.held) return true; foreach (var s in s_Buttons.Values) if (s.held) return true; return false; } }

        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int i) => s_Touches[i];

        /// <summary>
        /// Names are matched to KeyCode member names with spaces removed. So a Unity key name that
        /// differs from the member name, such as "up" for UpArrow, throws here although Unity
        /// accepts it.
        /// </summary>
        static KeyCode ToKey(string name)
        {
            if (name != null && name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name != null && !char.IsDigit(name[0]) && Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
