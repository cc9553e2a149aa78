// Stands in for UnityEngine.TrailRenderer (Unity is not on this machine): a Renderer; it draws
// nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
