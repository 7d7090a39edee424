// Stand-in for the Unity engine (not the engine): Input, fed by the host (pointer, buttons, keys).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 pointer;
        internal static readonly bool[] wantButton = new bool[3];
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return pointer; } }
        /// <summary>
        /// Only buttons 0 to 2 exist here, so a higher index throws; Unity also reports the buttons
        /// behind Mouse3 to Mouse6.
        /// </summary>
        public static bool GetMouseButton(int b) { return held[b]; }
        public static bool GetMouseButtonDown(int b) { return down[b]; }
        public static bool GetMouseButtonUp(int b) { return up[b]; }
        public static bool GetKey(KeyCode k) { return keysHeld.Contains(k) || IsMouse(k, held); }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k) || IsMouse(k, down); }
        public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k) || IsMouse(k, up); }
        static bool IsMouse(KeyCode k, bool[] set) { int i = k - KeyCode.Mouse0; return i >= 0 && i < 3 && set[i]; }
        public static bool anyKey { get { return keysHeld.Count > 0 || held[0] || held[1] || held[2]; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || down[0] || down[1] || down[2]; } }

        internal static void Reset()
        {
            pointer = Vector3.zero;
            for (int i = 0; i < 3; i++) wantButton[i] = held[i] = down[i] = up[i] = false;
            pressed.Clear(); keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
        }

        // Start of a frame: edges from what the host set since the last frame. A pressed key is up the frame after.
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = wantButton[i] && !held[i];
                up[i] = !wantButton[i] && held[i];
                held[i] = wantButton[i];
            }
            keysUp.Clear();
            keysUp.UnionWith(keysHeld);
            keysUp.ExceptWith(pressed);
            keysDown.Clear();
            keysDown.UnionWith(pressed);
            keysDown.ExceptWith(keysHeld);
            keysHeld.Clear();
            keysHeld.UnionWith(pressed);
            pressed.Clear();
        }
    }
}
