// Stand-in for CN Controls' CnInputManager (plug-in not present): virtual axes and buttons whose values host/ or a test sets.
//
// Hooks: SetAxis(name, value); PressButton(name, position) / ReleaseButton(name) (the position is the touch point
// GetButtonPossition answers); Reset() clears everything. As with UnityEngine.Input's setters, a press or release
// reads as Down/Up during the next frame only.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        private class Button
        {
            public bool Held;
            public Vector3 Position;
            public int ChangedFrame = -1;
        }

        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly Dictionary<string, Button> _buttons = new Dictionary<string, Button>();

        public static float GetAxis(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return Find(buttonName).Held;
        }

        public static bool GetButtonDown(string buttonName)
        {
            var b = Find(buttonName);
            return b.Held && Time.frameCount == b.ChangedFrame + 1;
        }

        public static bool GetButtonUp(string buttonName)
        {
            var b = Find(buttonName);
            return !b.Held && Time.frameCount == b.ChangedFrame + 1;
        }

        public static Vector3 GetButtonPossition(string buttonName)
        {
            return Find(buttonName).Position;
        }

        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        public static void PressButton(string buttonName, Vector3 position)
        {
            var b = Find(buttonName);
            if (!b.Held) b.ChangedFrame = Time.frameCount;
            b.Held = true;
            b.Position = position;
        }

        public static void ReleaseButton(string buttonName)
        {
            var b = Find(buttonName);
            if (b.Held) b.ChangedFrame = Time.frameCount;
            b.Held = false;
        }

        public static void Reset()
        {
            _axes.Clear();
            _buttons.Clear();
        }

        private static Button Find(string name)
        {
            Button b;
            if (!_buttons.TryGetValue(name, out b))
                _buttons[name] = b = new Button();
            return b;
        }
    }
}
