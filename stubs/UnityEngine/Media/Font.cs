// Stands in for UnityEngine.Font (Unity is not on this machine): a blank font; nothing is drawn.
namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }
    }
}
