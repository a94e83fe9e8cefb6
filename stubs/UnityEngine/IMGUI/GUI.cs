// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): records what each OnGUI draws as the host's screen lines and answers the host's clicks and typing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal enum Kind { Width, Height, MaxHeight }
        internal readonly Kind kind;
        internal readonly float value;
        internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUI
    {
        static GUISkin defaultSkin, currentSkin;

        /// <summary>
        /// The stored depth has no effect on the order in which the recorded lines appear.
        /// </summary>
        public static int depth { get; set; }
        public static GUISkin skin
        {
            get { return currentSkin != null ? currentSkin : DefaultSkin; }
            set { currentSkin = value; }
        }
        static GUISkin DefaultSkin
        {
            get
            {
                if (defaultSkin == null) { defaultSkin = ScriptableObject.CreateInstance<GUISkin>(); defaultSkin.name = "GameSkin"; }
                return defaultSkin;
            }
        }

        public static void Label(Rect position, string text) { Label(position, text, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw("label", text, style); }
        public static void Box(Rect position, string text) { Box(position, text, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Draw("box", text, style); }
        /// <summary>
        /// The Rect is ignored, and this returns true only when the host has a pending click for
        /// this label, not when a real pointer is released inside the Rect as in Unity.
        /// </summary>
        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
        public static bool Button(Rect position, string text, GUIStyle style) { return DoButton(text, style); }
        public static string TextField(Rect position, string text) { return DoTextField(text, skin.textField); }
        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null) { Debug.LogWarning("null texture passed to GUI.DrawTexture"); return; }
            Host.GuiRecord.Add("texture: " + image.name);
        }

        // A null style fails in Unity's native draw call; the same happens here.
        static void Need(GUIStyle style) { if (style == null) throw new NullReferenceException(); }
        internal static string Line(string text) { return (text ?? "").Replace("\r", "").Replace('\n', ' '); }

        internal static void Draw(string kind, string text, GUIStyle style)
        {
            Need(style);
            if (!string.IsNullOrEmpty(text)) Host.GuiRecord.Add(kind + ": " + Line(text));
        }
        // The host's `click TEXT` is answered by the first button drawn with that label in the next frame.
        internal static bool Clicked(string text)
        {
            string click = Host.PendingClick;
            if (click == null || (click != text && click != Line(text))) return false;
            Host.PendingClick = null;
            return true;
        }
        internal static bool DoButton(string text, GUIStyle style)
        {
            Need(style);
            Host.GuiRecord.Add("button: " + Line(text));
            return Clicked(text);
        }
        // The host's `type TEXT` goes to the first text field drawn in that frame.
        internal static string DoTextField(string text, GUIStyle style)
        {
            Need(style);
            if (Host.TypedText != null) { text = Host.TypedText; Host.TypedText = null; }
            text = text ?? "";
            Host.GuiRecord.Add("field: " + Line(text));
            return text;
        }

        internal static void BeginFrame() { currentSkin = null; GUILayout.groups.Clear(); }
        internal static void ResetAll() { BeginFrame(); defaultSkin = null; depth = 0; }
    }

    public static class GUILayout
    {
        internal static readonly Stack<string> groups = new Stack<string>();

        /// <summary>
        /// Width, Height and MaxHeight options are created but never read by any GUILayout call
        /// here, so they change no size.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
        public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, maxHeight); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("label", text, GUI.skin.label); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("label", text, style); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text, GUI.skin.button); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text, style); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.DoTextField(text, GUI.skin.textField); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoTextField(text, style); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            if (GUI.Clicked(text)) value = !value;
            Host.GuiRecord.Add("toggle: " + GUI.Line(text) + (value ? " on" : " off"));
            return value;
        }

        public static void BeginHorizontal(params GUILayoutOption[] options) { groups.Push("Horizontal"); }
        public static void EndHorizontal() { End("Horizontal"); }
        public static void BeginVertical(params GUILayoutOption[] options) { groups.Push("Vertical"); }
        public static void EndVertical() { End("Vertical"); }
        public static void BeginArea(Rect screenRect) { groups.Push("Area"); }
        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            if (style == null) throw new NullReferenceException();
            groups.Push("Area");
        }
        public static void EndArea() { End("Area"); }
        /// <summary>
        /// The position passed in is returned unchanged, because nothing here scrolls, whereas
        /// Unity returns the position after the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { groups.Push("ScrollView"); return scrollPosition; }
        public static void EndScrollView() { End("ScrollView"); }

        static void End(string kind)
        {
            if (groups.Count == 0 || groups.Peek() != kind) Debug.LogError("GUILayout: Mismatched LayoutGroup (End" + kind + " without Begin" + kind + ").");
            if (groups.Count > 0) groups.Pop();
        }
    }
}
