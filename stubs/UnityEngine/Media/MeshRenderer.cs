// Stands in for UnityEngine.MeshRenderer (Unity is not on this machine): a Renderer; it draws
// nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
