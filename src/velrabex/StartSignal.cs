using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// Dispatched once when the context launches; runs MainStartupCommand.
    /// </summary>
    public class StartSignal : Signal
    {
    }
}
