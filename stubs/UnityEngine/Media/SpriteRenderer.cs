// Stands in for UnityEngine.SpriteRenderer (Unity is not on this machine): a Renderer with its
// tint colour as plain state; it draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
