// Stands in for UnityEngine.Texture2D (Unity is not on this machine): a blank 2D texture.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }
    }
}
