using dorridor;
using strange.extensions.signal.impl;

namespace velrabex
{
    /// <summary>
    /// A move command from the player: an arrow key or a swipe to that side (dispatched by TouchInput).
    /// </summary>
    public class InputSignal : Signal<Side2D>
    {
    }
}
