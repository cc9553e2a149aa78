// Stands in for UnityEngine.ParticleSystemRenderer (Unity is not on this machine): the Renderer
// that comes with every ParticleSystem; it draws nothing.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
