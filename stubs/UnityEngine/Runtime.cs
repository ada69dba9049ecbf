// Stand-in for UnityEngine's Time, Input and Debug: values that the host sets for a frame, and a console log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    // What the host last set for this frame; it all clears after the frame.
    public static class Input
    {
        static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector2 mouseScrollDelta { get; set; }
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static void SetMouseButton(int button, bool pressed) => (pressed ? down : up).Add(button);
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            axes.Clear();
            mouseScrollDelta = default;
        }
    }

    // Lines go to standard output; the drawing calls draw nothing (no renderer).
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration, bool depthTest = true) { }
    }
}
