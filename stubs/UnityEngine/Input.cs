// Stand-in for UnityEngine.Input: keys, mouse buttons and axes as the host sets them for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> hostAxes = new Dictionary<string, float>();

        /// <summary>Host: the keys and mouse buttons (KeyCode.Mouse0..) held during the coming frame.</summary>
        public static void SetHeld(IEnumerable<KeyCode> keys)
        {
            held.Clear();
            foreach (var k in keys) held.Add(k);
        }

        /// <summary>Host: an axis the devices feed directly ("Mouse X", "Mouse Y").</summary>
        public static void SetAxis(string axisName, float value) => hostAxes[axisName] = value;

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
        }

        internal static void ResetAll()
        {
            held.Clear();
            heldLastFrame.Clear();
            hostAxes.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);

        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        public static bool anyKeyDown
        {
            get
            {
                foreach (var k in held) if (!heldLastFrame.Contains(k)) return true;
                return false;
            }
        }

        /// <summary>"Horizontal" (A/D and arrows) and "Vertical" (W/S and arrows) from the keys, -1..1; other axes as the host set them.</summary>
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                // An axis that is neither named here nor set by the host gives 0 in this stub,
                // where Unity throws an ArgumentException.
                default: return hostAxes.TryGetValue(axisName, out var v) ? v : 0f;
            }
        }

        /// <summary>
        /// This stub applies no smoothing and returns the raw value, where Unity eases keyboard
        /// axes toward it.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        static float Pair(KeyCode pos, KeyCode pos2, KeyCode neg, KeyCode neg2)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(pos2)) v += 1f;
            if (GetKey(neg) || GetKey(neg2)) v -= 1f;
            return v;
        }

        static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "return": case "enter": return KeyCode.Return;
            }
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (Enum.TryParse(name, true, out KeyCode key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
