// Stand-in for TextMesh Pro (TMPro): text components that hold their text, colour and sizes; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514 }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize = 36f, characterSpacing, lineSpacing;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public Color32 outlineColor;
    }
    public class TextMeshProUGUI : TMP_Text { }
}
