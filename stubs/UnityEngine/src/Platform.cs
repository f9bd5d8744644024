// Stand-in for the Unity engine: screen, input and immediate-mode GUI (no window or input device: state only).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Stand-in: settable (no window).</summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This stub always reports the Null device type, no compute shaders, zero graphics memory
        /// and a fixed device name, whereas Unity reports the GPU it is running on.
        /// </summary>
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static bool supportsComputeShaders => false;
        public static int graphicsMemorySize => 0;
        public static int maxTextureSize => 16384;
        public static string graphicsDeviceName => "Null Device";
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Comma = 44,
        C = 99, F = 102, H = 104, K = 107, S = 115, T = 116, V = 118,
        RightArrow = 275, LeftArrow = 276,
        RightControl = 305, LeftControl = 306, RightCommand = 309, LeftCommand = 310
    }

    /// <summary>No input device: nothing is ever pressed.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool anyKey => false;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public enum EventType { Ignore = 11, KeyDown = 4 }

    public sealed class Event
    {
        private static readonly Event none = new Event { type = EventType.Ignore };
        /// <summary>
        /// Event.current here is one shared event of type Ignore and is never replaced, whereas in
        /// Unity it is the event being processed in OnGUI.
        /// </summary>
        public static Event current => none;
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public bool command => false;
        public bool control => false;
        /// <summary>
        /// Use sets the type to Ignore in this stub, whereas Unity sets it to EventType.Used.
        /// </summary>
        public void Use() => type = EventType.Ignore;
    }

    public sealed class GUILayoutOption { }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// The copy takes only fontSize in this stub; Unity's copy constructor copies every style
        /// setting.
        /// </summary>
        public GUIStyle(GUIStyle other) { if (other != null) fontSize = other.fontSize; }
        public int fontSize { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle textArea { get; set; } = new GUIStyle();
    }

    /// <summary>No window: OnGUI is never called; the calls return their inputs.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => value;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) => selected;
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => text;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
    }

    public static class GUIUtility
    {
        /// <summary>Stand-in: an in-process clipboard.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public sealed class TextEditor
    {
        private bool selected;
        public string text { get; set; } = "";
        public void SelectAll() => selected = true;
        /// <summary>
        /// Copy puts the whole text on the buffer, and only after SelectAll; Unity's TextEditor
        /// copies the current selection.
        /// </summary>
        public void Copy() { if (selected) GUIUtility.systemCopyBuffer = text; }
    }

    public static class ColorUtility
    {
        private static readonly Dictionary<string, Color32> names = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
        {
            ["red"] = new Color32(255, 0, 0, 255), ["cyan"] = new Color32(0, 255, 255, 255), ["blue"] = new Color32(0, 0, 255, 255),
            ["darkblue"] = new Color32(0, 0, 160, 255), ["lightblue"] = new Color32(173, 216, 230, 255), ["purple"] = new Color32(128, 0, 128, 255),
            ["yellow"] = new Color32(255, 255, 0, 255), ["lime"] = new Color32(0, 255, 0, 255), ["fuchsia"] = new Color32(255, 0, 255, 255),
            ["white"] = new Color32(255, 255, 255, 255), ["silver"] = new Color32(192, 192, 192, 255), ["grey"] = new Color32(128, 128, 128, 255),
            ["gray"] = new Color32(128, 128, 128, 255), ["black"] = new Color32(0, 0, 0, 255), ["orange"] = new Color32(255, 165, 0, 255),
            ["brown"] = new Color32(165, 42, 42, 255), ["maroon"] = new Color32(128, 0, 0, 255), ["green"] = new Color32(0, 128, 0, 255),
            ["olive"] = new Color32(128, 128, 0, 255), ["navy"] = new Color32(0, 0, 128, 255), ["teal"] = new Color32(0, 128, 128, 255),
            ["aqua"] = new Color32(0, 255, 255, 255), ["magenta"] = new Color32(255, 0, 255, 255),
        };

        /// <summary>Parses #RGB, #RGBA, #RRGGBB, #RRGGBBAA or a colour name.</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = default;
            if (string.IsNullOrEmpty(htmlString)) return false;
            if (htmlString[0] != '#')
            {
                if (!names.TryGetValue(htmlString, out Color32 named)) return false;
                color = named;
                return true;
            }
            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var expanded = new System.Text.StringBuilder();
                foreach (char ch in hex) expanded.Append(ch).Append(ch);
                hex = expanded.ToString();
            }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
            if (hex.Length == 6) v = v << 8 | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
    }
}
