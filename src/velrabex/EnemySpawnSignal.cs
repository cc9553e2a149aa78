/*
 * Signal carrying a SpawnDesc and StepDesc, handled by EnemySpawnCommand.
 */
using strange.extensions.signal.impl;

namespace velrabex
{
    public class EnemySpawnSignal : Signal<SpawnDesc, StepDesc>
    {
    }
}
