// Stands in for UnityEngine.Mesh (Unity is not on this machine): a blank mesh; nothing is drawn.
namespace UnityEngine
{
    public class Mesh : Object
    {
        public Mesh()
        {
        }
    }
}
