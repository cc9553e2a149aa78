// Stands in for TextMesh Pro's TMPro.TextMeshProUGUI (the UI text component); draws nothing.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
        protected TextMeshProUGUI()
        {
        }
    }
}
