/*
 * Spawns the player for a PlayerSpawnSignal. It takes an object from the pool bound under
 * PLAYER_VIEW, parents it under the game view's players container and calls Spawn with the level
 * controller and the spawn description. LevelStartCommand dispatches a fresh description, and
 * PlayerDieCommand returns objects to this pool.
 */
using strange.extensions.command.impl;         
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
	public class PlayerSpawnSignal : Signal<PlayerSpawnDesc>
	{
	}

    public class PlayerSpawnCommand : Command
    {
        [Inject (GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public MainConfig MainConfig { get; private set; }

        [Inject]
        public PlayerSpawnDesc SpawnDesc { get; private set; }

        public override void Execute()
        {
			var playerPool = injectionBinder.GetInstance<strange.extensions.pool.api.IPool<GameObject>>(GameElement.PLAYER_VIEW);
			var player = playerPool.GetInstance().GetComponent<PlayerView>();
			player.transform.SetParent(GameView.PlayersContainer);
            player.Spawn(LevelController, SpawnDesc);
        }
    }
}
