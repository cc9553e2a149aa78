/*
 * Parameterless signal type for enemy steps.
 */
using strange.extensions.signal.impl;

namespace velrabex
{
    public class EnemyStepSignal : Signal
    {
        public EnemyStepSignal()
        {
        }
    }
}
