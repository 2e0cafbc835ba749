// Stand-in for TextMesh Pro (TMPro) and RTLTMPro: text components holding their text and settings.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // The game only copies these settings from one text to another, so each enum holds just its
    // default.
    public enum FontStyles
    {
        Normal
    }

    public enum TextAlignmentOptions
    {
        TopLeft
    }

    public enum TextOverflowModes
    {
        Overflow
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }

    /// <summary>
    /// The extra mesh a text makes for glyphs from a fallback font.
    /// </summary>
    public class TMP_SubMeshUI : MaskableGraphic
    {
    }

    /// <summary>
    /// A UI text: no glyphs are drawn here, the text and its settings are kept for whoever looks.
    /// </summary>
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string _text = string.Empty;
        private TMP_FontAsset _font;
        private FontStyles _fontStyle = FontStyles.Normal;
        private float _fontSize = 36f;
        private bool _autoSizeTextContainer;
        private TextAlignmentOptions _alignment = TextAlignmentOptions.TopLeft;
        private bool _enableWordWrapping = true;
        private TextOverflowModes _overflowMode = TextOverflowModes.Overflow;
        private bool _enableKerning = true;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public TMP_FontAsset font { get { return _font; } set { _font = value; } }
        public FontStyles fontStyle { get { return _fontStyle; } set { _fontStyle = value; } }
        public float fontSize { get { return _fontSize; } set { _fontSize = value; } }
        public bool autoSizeTextContainer { get { return _autoSizeTextContainer; } set { _autoSizeTextContainer = value; } }
        public TextAlignmentOptions alignment { get { return _alignment; } set { _alignment = value; } }
        public bool enableWordWrapping { get { return _enableWordWrapping; } set { _enableWordWrapping = value; } }
        public TextOverflowModes overflowMode { get { return _overflowMode; } set { _overflowMode = value; } }
        public bool enableKerning { get { return _enableKerning; } set { _enableKerning = value; } }
    }
}

namespace RTLTMPro
{
    /// <summary>
    /// A right-to-left text. Shaping and reordering only change how the glyphs are drawn, and none
    /// are drawn here, so the text is kept as the game wrote it.
    /// </summary>
    public class RTLTextMeshPro : TMPro.TextMeshProUGUI
    {
    }
}
