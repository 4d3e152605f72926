// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIStyleState, Event) as the
// game's debug OnGUI methods call it, and the TextAnchor/FontStyle enums. Nothing is drawn: the
// host queues button clicks, text-field text and keys, which the controls then return.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class GUIStyleState
    {
        public Color textColor = new Color(0f, 0f, 0f, 1f);
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor };
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        private static readonly List<string> s_Clicks = new List<string>();
        private static readonly Dictionary<string, string> s_Texts = new Dictionary<string, string>();
        private static string s_NextControlName;
        private static GUISkin s_Skin;

        static GUI()
        {
            EngineHost.ResetHooks += () =>
            {
                s_Clicks.Clear();
                s_Texts.Clear();
                s_NextControlName = null;
            };
        }

        public static GUISkin skin
        {
            get { return s_Skin ?? (s_Skin = new GUISkin()); }
        }

        // Host: the next Button or Toggle showing exactly this text is clicked.
        public static void QueueClick(string text)
        {
            s_Clicks.Add(text);
        }

        // Host: the next TextField named controlName (SetNextControlName) returns this text.
        public static void SetText(string controlName, string text)
        {
            s_Texts[controlName] = text;
        }

        public static void SetNextControlName(string name)
        {
            s_NextControlName = name;
        }

        // Keyboard focus changes nothing here: keys come from Event.QueueKey.
        public static void FocusControl(string name)
        {
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            s_NextControlName = null;
            return TakeClick(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            s_NextControlName = null;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            string name = s_NextControlName;
            s_NextControlName = null;
            string set;
            if (name != null && s_Texts.TryGetValue(name, out set))
            {
                s_Texts.Remove(name);
                return set;
            }
            return text;
        }

        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            s_NextControlName = null;
            return TakeClick(text) ? !value : value;
        }

        private static bool TakeClick(string text)
        {
            return s_Clicks.Remove(text);
        }
    }

    public class Event
    {
        private static KeyCode s_Key = KeyCode.None;
        private static int s_KeyFrame = -1;
        private static Event s_Current;
        private static int s_Frame = -1;

        public KeyCode keyCode;

        static Event()
        {
            EngineHost.ResetHooks += () =>
            {
                s_Key = KeyCode.None;
                s_KeyFrame = -1;
                s_Current = null;
                s_Frame = -1;
            };
        }

        // Host: a key press seen by the OnGUI calls of the coming frame only, as Input's keys.
        public static void QueueKey(KeyCode key)
        {
            s_Key = key;
            s_KeyFrame = Time.frameCount + 1;
        }

        // Each frame's event holds the key pressed for that frame, if any.
        public static Event current
        {
            get
            {
                if (s_Current == null || s_Frame != Time.frameCount)
                {
                    s_Frame = Time.frameCount;
                    s_Current = new Event { keyCode = s_KeyFrame == Time.frameCount ? s_Key : KeyCode.None };
                }
                return s_Current;
            }
        }
    }
}
