// Unity stand-in (not the engine): immediate-mode GUI as the scripts call it. OnGUI runs once a frame; the texts it draws are kept
// in GUI.shown (buttons as "[text]", fields as "<text>"); GUI.Click(text) makes the next pass's button of that text answer true.
using System;

namespace UnityEngine
{
    public sealed class GUILayoutOption { }
    public static class GUIUtility { public static int hotControl { get; set; } }

    public static class GUI
    {
        static readonly System.Collections.Generic.List<string> s_Pass = new System.Collections.Generic.List<string>();
        static string s_Click;
        public static string[] shown { get; private set; } = new string[0];
        public static void Click(string text) { s_Click = text; }
        internal static void Pass(Action onGUI) { s_Pass.Clear(); onGUI(); shown = s_Pass.ToArray(); }
        internal static void Reset() { s_Click = null; shown = new string[0]; }
        internal static string Show(string text) { s_Pass.Add(text); return text; }
        internal static bool Press(string text) { Show("[" + text + "]"); if (text != s_Click) return false; s_Click = null; return true; }
        public static bool enabled { get; set; } = true;
        public static void Label(Rect position, string text) { Show(text); }
        public static bool Button(Rect position, string text) { return Press(text); }
        public static string TextField(Rect position, string text) { Show("<" + text + ">"); return text; }
        /// <summary>
        /// maxLength is ignored and the text comes back unchanged, where Unity's field stops the
        /// text at maxLength characters.
        /// </summary>
        public static string TextField(Rect position, string text, int maxLength) { return TextField(position, text); }
        public static string TextArea(Rect position, string text) { return Show(text); }
        public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue) { return value; }
        /// <summary>
        /// Draws nothing and adds nothing to shown, where Unity draws the texture into the
        /// rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Show(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
