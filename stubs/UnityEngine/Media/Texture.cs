// Stands in for UnityEngine.Texture (Unity is not on this machine): a blank texture with its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }
}
