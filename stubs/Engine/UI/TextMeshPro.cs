// Stand-in for TextMeshPro (TMPro): text holders on the uGUI graphic stand-in; nothing is rendered.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// TMPro's enum also has Italic, Underline and further flags.
    /// </summary>
    public enum FontStyles { Normal = 0, Bold = 1 }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public FontStyles fontStyle { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
