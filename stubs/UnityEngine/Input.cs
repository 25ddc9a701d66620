// Stand-in for UnityEngine's Input (the engine is not available here): the host sets the pointer,
// the mouse button, axes, tilt and typed text; the scripts read them. One-frame edges (button
// down/up, inputString) are cleared at the end of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static bool held, down, up;
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static string inputString { get; set; } = "";

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // ---- Host side ----
        /// <summary>Holds or releases the (left) mouse button: Down is true in the first frame it
        /// is held, Up in the first frame after it is released.</summary>
        public static void SetMouseButton(bool isHeld)
        {
            if (isHeld && !held) down = true;
            if (!isHeld && held) up = true;
            held = isHeld;
        }

        /// <summary>Holds an axis (e.g. "Horizontal") at value until changed.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void EndFrame()
        {
            down = up = false;
            inputString = "";
        }

        internal static void Clear()
        {
            EndFrame();
            held = false;
            axes.Clear();
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }
}
