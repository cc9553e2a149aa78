/*
 * Handles DieEnemySignal. A boss object is deactivated and destroyed. Any other object goes back
 * to the pool named by its ElementType and is deactivated after the return.
 */
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    public class DieEnemySignal : Signal<ElementType, GameObject>
    {
    }

    public class DieEnemyCommand : strange.extensions.command.impl.Command
    {
        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public ElementType ElementType { get; private set; }

        [Inject]
        public GameObject GameObject { get; private set; }

        public override void Execute()
        {
            // Unity's bool conversion treats a destroyed object the same as null, so a second
            // signal for an already-destroyed enemy does nothing.
            if (!GameObject)
            {
                return;
            }

            if (ElementType.IsBoss())
            {
                GameObject.SetActive(false);
                UnityEngine.Object.Destroy(GameObject);
            }
            else
            {

                // The type must have a pool binding; MainContext binds one for each value from
                // EnumTypeExt.GetEnemies.
                var pool = injectionBinder.GetInstance<IPool<GameObject>>(ElementType);
                pool.ReturnInstance(GameObject);
                GameObject.SetActive(false);
            }
        }
    }
}
