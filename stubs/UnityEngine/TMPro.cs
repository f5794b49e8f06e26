// Stand-in for TextMesh Pro (TMPro): text components that hold their text, colour and sizes; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 520 }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public TMP_FontAsset font;
        public float fontSize = 36f, fontSizeMin = 18f, fontSizeMax = 72f, characterSpacing, lineSpacing, wordSpacing;
        public bool enableAutoSizing, richText = true, enableWordWrapping = true, isRightToLeftText;
        public FontStyles fontStyle;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public TextOverflowModes overflowMode;
        public Color32 outlineColor, faceColor = Color.white;
        public float outlineWidth;
        public Vector4 margin;
        public int maxVisibleCharacters = 99999;
        public float alpha { get { return color.a; } set { color = new Color(color.r, color.g, color.b, value); } }
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize; } }
        public void SetText(string value) { text = value; }
        public void SetText(string format, float arg0) { text = format.Replace("{0}", arg0.ToString()); }
        public void ForceMeshUpdate() { }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { public int sortingOrder; }
    public class TMP_InputField : Selectable
    {
        [System.Serializable] public class SubmitEvent : UnityEngine.Events.UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent(), onValueChanged = new SubmitEvent();
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { if (m_Text == value) return; m_Text = value ?? ""; onValueChanged.Invoke(m_Text); } }
    }
}
