// Stands in for UnityEngine.Texture2D (Unity is not on this machine): a blank 2D texture of a
// given size.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
