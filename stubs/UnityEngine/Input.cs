// Stand-in for Unity's engine (UnityEngine): input from touches, buttons, axes, keys, the mouse and
// the gyroscope. The set/hold members are stand-in API for the host and the tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, C, Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Quaternion attitude = Quaternion.identity;
    }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> heldLastFrame = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseNext, mouseDown;

        public static readonly Gyroscope gyro = new Gyroscope();

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 can report a press here, and 1 and 2 always give false, while Unity also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        /// <summary>
        /// An axis or button name never set gives 0 or false here, while Unity throws an
        /// ArgumentException for a name that is missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        // Stand-in API.
        public static void HoldTouch(float x, float y) { touches.Add(new Touch { position = new Vector2(x, y) }); }
        public static void LiftTouches() { touches.Clear(); }
        public static void HoldButton(string buttonName) { held.Add(buttonName); }
        public static void ReleaseButton(string buttonName) { held.Remove(buttonName); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void PressKey(KeyCode key) { keysNext.Add(key); }
        public static void PressMouse() { mouseNext = true; }

        internal static void Reset()
        {
            touches.Clear();
            held.Clear();
            heldLastFrame.Clear();
            down.Clear();
            axes.Clear();
            keysNext.Clear();
            keysDown.Clear();
            mouseNext = mouseDown = false;
            gyro.enabled = false;
            gyro.attitude = Quaternion.identity;
        }

        internal static void BeginFrame()
        {
            down.Clear();
            foreach (string b in held)
                if (!heldLastFrame.Contains(b)) down.Add(b);
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            keysDown.Clear();
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            mouseDown = mouseNext;
            mouseNext = false;
        }

        internal static void EndFrame()
        {
            down.Clear();
            keysDown.Clear();
            mouseDown = false;
        }
    }
}
