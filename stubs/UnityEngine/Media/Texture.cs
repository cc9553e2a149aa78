// Stands in for UnityEngine.Texture (Unity is not on this machine): a blank texture.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }
    }
}
