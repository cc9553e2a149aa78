/*
 * Bound to BoosterEndUseSignal; clears LevelController's active booster to NONE and tells each
 * spawned player to cancel its booster effect.
 */
namespace velrabex
{
    public class BoosterEndCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public LevelController LevelController { get; private set; }

        public override void Execute()
        {
            LevelController.CurrentBooster = ElementType.NONE;

            foreach (var playerView in LevelController.SpawnedPlayers)
            {
                playerView.CancelBooster();
            }
        }
    }
}
