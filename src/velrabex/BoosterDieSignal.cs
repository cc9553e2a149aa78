/*
 * Signal carrying a booster's ElementType and its view when it dies.
 */
using strange.extensions.signal.impl;

namespace velrabex
{
    public class BoosterDieSignal : Signal<ElementType,BoosterView>
    {
    }
}
