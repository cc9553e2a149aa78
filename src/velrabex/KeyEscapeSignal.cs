using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// The back key. Screens listen to it as a second route to their back action; nothing dispatches it, so NoodleBackHandler alone runs a press and no handler runs twice.
    /// </summary>
    public class KeyEscapeSignal : Signal
    {
    }
}
