// Stands in for UnityEngine.Sprite (Unity is not on this machine): a blank sprite; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private Sprite()
        {
        }
    }
}
