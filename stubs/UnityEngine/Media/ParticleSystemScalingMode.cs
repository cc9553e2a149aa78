// Stands in for UnityEngine.ParticleSystemScalingMode (Unity is not on this machine).
namespace UnityEngine
{
    public enum ParticleSystemScalingMode
    {
        Hierarchy = 0,
        Local = 1,
        Shape = 2
    }
}
