/*
 * A Strange IoC signal whose only payload is an ElementType.
 */
using dorridor;
using strange.extensions.signal.impl;

namespace velrabex
{
    public class CollectBoosterSignal : Signal<ElementType>
    {
        
    }
}
