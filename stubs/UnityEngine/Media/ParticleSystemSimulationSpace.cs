// Stands in for UnityEngine.ParticleSystemSimulationSpace (Unity is not on this machine).
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }
}
