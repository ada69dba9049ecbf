// Stand-in for TextMesh Pro's UI text: it keeps its text.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
        public void SetText(string sourceText) => text = sourceText;
    }
}
