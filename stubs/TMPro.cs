// Stand-in for TextMeshPro (namespace TMPro): the text components hold their values and render
// nothing.
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        Center
    }

    public class TMP_FontAsset : Object
    {
    }

    public class TMP_Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = new Color(1, 1, 1, 1);
        public float characterSpacing;
        public Material material = new Material();
        public float fontSize;
        public TextAlignmentOptions alignment;
        public TMP_FontAsset font;
        public Color outlineColor;
        public float outlineWidth;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
