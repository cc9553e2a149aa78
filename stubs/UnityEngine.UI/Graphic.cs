// Stands in for Unity's UnityEngine.UI.Graphic (uGUI); draws nothing: no mesh is built and no
// raycast is run (pointer input comes through EventSystem.Tap / Drag).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = null;

        [SerializeField]
        protected Material m_Material;

        [SerializeField]
        private Color m_Color = Color.white;

        protected Graphic()
        {
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// The graphic's own material, or the shared default UI material when it has none.
        /// </summary>
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : Canvas.GetDefaultCanvasMaterial(); }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        /// <summary>
        /// Whether the point hits this graphic: anywhere while it is active and enabled.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            return enabled && gameObject.activeInHierarchy;
        }

        [System.Obsolete("Use OnPopulateMesh(VertexHelper vh) instead.", false)]
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }
    }
}
