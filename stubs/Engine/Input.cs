// Stand-in for Unity's Input: the keys, touches and mouse clicks that the host sets for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape, Q, W, E, R
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>The device's gyroscope: a device lying still, face up.</summary>
    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
    }

    public static class Input
    {
        public static Gyroscope gyro { get; } = new Gyroscope();

        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();
        private static bool mouseDown;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        /// <summary>The host presses a key for the next frame.</summary>
        internal static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        /// <summary>The host touches (and clicks) a screen point for the next frame.</summary>
        internal static void TouchAt(Vector2 point)
        {
            touches.Add(new Touch { position = point });
            mousePosition = point;
            mouseDown = true;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            touches.Clear();
            mouseDown = false;
        }
    }
}
