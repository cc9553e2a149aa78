/*
 * Signal carrying an EnemyView; MainContext binds it as a shared singleton with no command.
 */
namespace velrabex
{
    public class EnemyEndSpawnSignal : strange.extensions.signal.impl.Signal<EnemyView>
    {
    }
}
