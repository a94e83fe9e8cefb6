// Stand-in for uGUI's graphics (Text, Image, RawImage): what they show, their colour and fades; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        float fadeFrom = 1f, fadeTo = 1f, fadeStart, fadeDuration;
        bool fadeUnscaled;

        /// <summary>
        /// The setter only stores the colour here, while Unity's Graphic also marks its vertices
        /// dirty so that the change is redrawn.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Fades the renderer's alpha (not the colour) over duration seconds, game or real time.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = RendererAlpha;
            fadeTo = alpha;
            fadeUnscaled = ignoreTimeScale;
            fadeStart = ignoreTimeScale ? Time.unscaledTime : Time.time;
            fadeDuration = duration;
        }
        internal float RendererAlpha
        {
            get
            {
                if (fadeDuration <= 0f) return fadeTo;
                float now = fadeUnscaled ? Time.unscaledTime : Time.time;
                return Mathf.Lerp(fadeFrom, fadeTo, (now - fadeStart) / fadeDuration);
            }
        }
        internal bool Seen { get { return Canvas.Shows(this) && RendererAlpha * color.a > 0f; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
