using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// Ends the running level in the given way (runs LevelStopCommand).
    /// </summary>
    public class StopLevelSignal : Signal<StopLevelType>
    {
    }
}
