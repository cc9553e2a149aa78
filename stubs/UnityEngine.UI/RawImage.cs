// Stands in for Unity's UnityEngine.UI.RawImage (uGUI); draws nothing, only keeps its texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        private Texture m_Texture;

        protected RawImage()
        {
        }

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
