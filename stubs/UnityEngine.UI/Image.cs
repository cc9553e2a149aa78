// Stands in for Unity's UnityEngine.UI.Image (uGUI); draws nothing, only keeps its state.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private float m_FillAmount = 1f;

        protected Image()
        {
        }

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// How much of a filled image shows, kept between 0 and 1.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
