// Stand-in for Unity's IMGUI styles and fonts: GUIStyle, GUIStyleState, GUISkin, Font, TextAnchor (state only, nothing drawn).
using System;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;

        internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
    }

    [Serializable]
    public sealed class GUIStyle
    {
        public GUIStyle() { }
        /// <summary>
        /// Only name, the two text states, alignment, fontSize, wordWrap and fixedWidth are copied;
        /// Unity's copy constructor carries over every property of the style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = other.normal.Copy();
            onNormal = other.onNormal.Copy();
            alignment = other.alignment;
            fontSize = other.fontSize;
            wordWrap = other.wordWrap;
            fixedWidth = other.fixedWidth;
        }
        internal GUIStyle(string name, Color textColor, TextAnchor alignment, bool wordWrap)
        {
            this.name = name;
            normal.textColor = textColor;
            onNormal.textColor = textColor;
            this.alignment = alignment;
            this.wordWrap = wordWrap;
        }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public float fixedWidth { get; set; }

        public override string ToString() { return name; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        static readonly Color Light = new Color(0.9f, 0.9f, 0.9f, 1f);
        public GUIStyle box { get; set; } = new GUIStyle("box", Light, TextAnchor.UpperCenter, false);
        public GUIStyle label { get; set; } = new GUIStyle("label", Light, TextAnchor.UpperLeft, true);
        public GUIStyle button { get; set; } = new GUIStyle("button", Light, TextAnchor.MiddleCenter, false);
        public GUIStyle textField { get; set; } = new GUIStyle("textfield", Light, TextAnchor.UpperLeft, false);
        public GUIStyle toggle { get; set; } = new GUIStyle("toggle", Light, TextAnchor.UpperLeft, false);
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle("verticalscrollbar", Light, TextAnchor.UpperLeft, false);
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle("verticalscrollbarthumb", Light, TextAnchor.UpperLeft, false);
    }

    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
