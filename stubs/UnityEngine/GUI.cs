// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, GUISkin, GUIText), drawn in OnGUI.
// Nothing is drawn: a text field keeps and returns its text; a button answers true in the frame the pointer is
// released inside its rect (GUI rects count y from the top of the screen), and each frame's buttons are listed with
// their labels and rects, so the start can press one by its label.
namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin _skin;

        public static GUISkin skin { get { return _skin ?? (_skin = new GUISkin()); } set { _skin = value; } }

        public static Color backgroundColor { get; set; } = Color.white;

        static bool PointerIn(Rect position)
        {
            Vector3 m = Input.mousePosition;
            return position.Contains(new Vector2(m.x, Screen.height - m.y));
        }

        // The buttons drawn in this frame's OnGUI (the engine empties it before OnGUI), as label and rect.
        internal static readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Rect>> buttons =
            new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Rect>>();

        public static bool Button(Rect position, string text)
        {
            buttons.Add(new System.Collections.Generic.KeyValuePair<string, Rect>(text, position));
            return Input.GetMouseButtonUp(0) && PointerIn(position);
        }

        public static bool RepeatButton(Rect position, string text)
        {
            buttons.Add(new System.Collections.Generic.KeyValuePair<string, Rect>(text, position));
            return Input.GetMouseButton(0) && PointerIn(position);
        }

        public static bool Toggle(Rect position, bool value, string text) { return Button(position, text) ? !value : value; }

        public static void Label(Rect position, string text) { }

        public static void Label(Rect position, string text, GUIStyle style) { }

        public static void Box(Rect position, string text) { }

        public static void Box(Rect position, string text, GUIStyle style) { }

        // What the player types (the start and tests): each text field drawn takes the next of these in place of its text.
        internal static readonly System.Collections.Generic.Queue<string> typed = new System.Collections.Generic.Queue<string>();

        public static string TextField(Rect position, string text) { return typed.Count > 0 ? typed.Dequeue() : text; }

        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text); }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            text = TextField(position, text);
            return text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar)
        {
            return scrollPosition;
        }

        public static void EndScrollView() { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { textColor = other.normal.textColor };
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
            fixedWidth = other.fixedWidth;
        }

        public GUIStyleState normal { get; set; }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public float fixedWidth { get; set; }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
    }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }
}
