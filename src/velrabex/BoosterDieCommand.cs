/*
 * Handles BoosterDieSignal: the signal's ElementType and BoosterView are injected into Type and
 * View, and the view's GameObject is handed back to the pool bound under that type's name.
 */
using Object = UnityEngine.Object;
using strange.extensions.pool.api;

namespace velrabex
{
    public class BoosterDieCommand : strange.extensions.command.impl.Command
    {
        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public ElementType Type { get; private set; }

        [Inject]
        public BoosterView View { get; private set; }

        public override void Execute()
        {
            // The pool name must match a binding in MainContext; only ElementType.BR1 has a
            // booster pool there.
            var pool = injectionBinder.GetInstance<IPool<UnityEngine.GameObject>>(Type);
            pool.ReturnInstance(View.gameObject);
        }
    }
}
