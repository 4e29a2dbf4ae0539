// Stand-in for the Unity engine (UnityEngine): keyboard and mouse input fed from typed lines (see Host); no devices.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// The key set is only part of Unity's KeyCode, with the same numbers. Input comes only from
    /// typed lines queued through Host, never from devices; keys pressed by key, click or type
    /// lines stay held for just one frame.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Equals = 61, Backslash = 92,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand, Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>(), Pulsed = new HashSet<KeyCode>();
        static float MouseX, MouseY;

        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2, Screen.height / 2);
        public static Vector2 mouseScrollDelta { get; private set; }
        public static string inputString { get; private set; } = "";
        public static bool anyKeyDown => Down.Count > 0;

        public static bool GetKey(KeyCode key) => Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Up.Contains(key);
        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>
        /// Any axis name other than "Mouse X" and "Mouse Y" gives 0 in this stub, unlike Unity,
        /// which reads the configured axis (such as "Horizontal" from the arrow keys) and throws
        /// for an axis it does not know.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? MouseX : axisName == "Mouse Y" ? MouseY : 0;

        static KeyCode Key(string name)
        {
            // Names are matched to enum member names with spaces dropped and case ignored, so
            // "left shift" works, but Unity's names "up" and "1" for UpArrow and Alpha1 throw
            // here, where Unity accepts them.
            if (!Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) || !Enum.IsDefined(k)) throw new ArgumentException("Input Key named: " + name + " is unknown");
            return k;
        }

        static void Press(KeyCode k, bool once)
        {
            if (Held.Add(k)) Down.Add(k);
            if (once) Pulsed.Add(k);
        }

        static void Release(KeyCode k)
        {
            if (Held.Remove(k)) Up.Add(k);
        }

        // Start of a frame: what was pressed for one frame is released, and the per-frame state is cleared
        internal static void NewFrame()
        {
            Down.Clear();
            Up.Clear();
            foreach (var k in Pulsed) Release(k);
            Pulsed.Clear();
            (MouseX, MouseY, mouseScrollDelta, inputString) = (0, 0, Vector2.zero, "");
        }

        internal static void Clear()
        {
            NewFrame();
            Held.Clear();
            Up.Clear();
            mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        }

        // Applies one typed line (see Host); returns the seconds of a `wait` line
        internal static float Apply(string line)
        {
            var text = line.Trim();
            var space = text.IndexOf(' ');
            var command = (space < 0 ? text : text.Substring(0, space)).ToLowerInvariant();
            var arg = space < 0 ? "" : text.Substring(space + 1).Trim();
            var args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float Number(int i) => float.Parse(args[i], CultureInfo.InvariantCulture);
            KeyCode Button() => KeyCode.Mouse0 + (args.Length > 0 ? (int)Number(0) : 0);
            try
            {
                switch (command)
                {
                    case "": break;
                    case "key": foreach (var k in arg.Split('+')) Press(Key(k), true); break;
                    case "down": Press(Key(arg), false); break;
                    case "up": Release(Key(arg)); break;
                    case "click": Press(Button(), true); break;
                    case "press": Press(Button(), false); break;
                    case "release": Release(Button()); break;
                    case "move": (MouseX, MouseY, mousePosition) = (Number(0) / 10, Number(1) / 10, mousePosition + new Vector3(Number(0), Number(1))); break;
                    case "scroll": mouseScrollDelta = new Vector2(0, Number(0)); break;
                    case "wait": return Number(0);
                    case "type":
                        inputString = arg;
                        foreach (var c in arg) if (Enum.IsDefined((KeyCode)char.ToLowerInvariant(c))) Press((KeyCode)char.ToLowerInvariant(c), true);
                        break;
                    default: throw new FormatException("unknown command");
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Input line ignored ({e.Message}): {line}");
            }
            return 0;
        }
    }
}
