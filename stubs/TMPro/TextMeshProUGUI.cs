// Stand-in for TextMesh Pro's UI text (TMPro.TextMeshProUGUI): keeps its text, sprite tags included; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Text { }
}
