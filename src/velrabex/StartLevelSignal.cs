using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// Starts the level with the given number (runs LevelStartCommand).
    /// </summary>
    public class StartLevelSignal : Signal<int>
    {
    }
}
