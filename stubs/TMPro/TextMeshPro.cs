// Stand-in for the TextMesh Pro plug-in's text components and font asset: they keep their text,
// font and colours. The plug-in's enums and structs that the game's scripts carry stay in src/TMPro.
using UnityEngine;

namespace TMPro
{
    public struct FontCreationSetting
    {
        public int fontSize;
    }

    public class TextMeshProFont : Object
    {
        public FontCreationSetting fontCreationSettings;
    }

    public class TMP_Text : MonoBehaviour
    {
        public string text = string.Empty;
        public TextMeshProFont font;
        public Color32 faceColor;
        public Color32 outlineColor;
        public float outlineWidth;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
