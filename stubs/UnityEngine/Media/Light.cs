// Stands in for UnityEngine.Light (Unity is not on this machine): intensity and colour as plain
// state; it lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        private float _intensity = 1f;
        private Color _color = Color.white;

        public float intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }
}
