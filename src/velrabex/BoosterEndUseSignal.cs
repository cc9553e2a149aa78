/*
 * Parameterless signal that ends an active booster through BoosterEndCommand.
 */
using Signal = strange.extensions.signal.impl.Signal;

namespace velrabex
{
    public class BoosterEndUseSignal : Signal
    {
    }
}
