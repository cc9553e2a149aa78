// Stands in for Unity's UnityEngine.UI.Text (uGUI); draws nothing, only keeps the text and font.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private string m_Text = string.Empty;

        protected Text()
        {
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
