// Stands in for Unity's Input: the host sets the keys, the Mouse X axis and the touch of a frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, F }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static float mouseX;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : 0;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        internal static void EndFrame()
        {
            keysDown.Clear();
        }
    }
}
