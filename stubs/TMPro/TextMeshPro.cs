// Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshPro, TextMeshProUGUI): hold text and colour; no drawing.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
