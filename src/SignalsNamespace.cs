namespace Assets.Scripts.Framework.Signals
{
    /// <summary>
    /// Empty placeholder: StartSwingingMoveToBehaviour imports this namespace but uses nothing from
    /// it, and a namespace exists only with a type in it.
    /// </summary>
    internal static class SignalsNamespace
    {
    }
}
