// Stands in for UnityEngine.Light (Unity is not on this machine): the intensity as plain state;
// it lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        private float _intensity = 1f;

        public float intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }
    }
}
