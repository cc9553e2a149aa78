using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// Pauses or resumes the game (runs PauseCommand).
    /// </summary>
    public class ApplicationPauseSignal : Signal<PauseState>
    {
    }
}
