// Stands in for TextMesh Pro's TMPro.TMP_Text; draws nothing, only keeps text, size and font.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected TMP_FontAsset m_fontAsset;

        protected TMP_Text()
        {
        }

        public virtual string text
        {
            get { return m_text; }
            // Only stores it; TextMesh Pro's setter also marks the mesh for rebuilding.
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }
    }
}
