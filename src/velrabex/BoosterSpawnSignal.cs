/*
 * Handles BoosterSpawnSignal. SpawnHelper turns the injected SpawnDesc and the level state into a
 * list of spawn configs, and one booster is taken from the pool named by SpawnDesc.Type for each
 * config. An empty list spawns nothing.
 */
using strange.extensions.pool.api;
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    public class BoosterSpawnSignal : Signal<SpawnDesc>
    {
    }


    public class BoosterSpawnCommand : strange.extensions.command.impl.Command
    {
        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public SpawnDesc SpawnDesc { get; private set; }

        public override void Execute()
        {
            var spawnList = SpawnHelper.SpawnExecute(SpawnDesc, LevelController);
            foreach (var spawnConfig in spawnList)
            {
                Spawn(spawnConfig);
            }
        }

        /// <summary>
        /// Each pooled object must carry a BoosterView. It is parented under the game view's enemy
        /// container before Spawn receives the type and config.
        /// </summary>
        void Spawn(SpawnConfig config)
        {
            var pool = injectionBinder.GetInstance<IPool<UnityEngine.GameObject>>(SpawnDesc.Type);
            var booster = pool.GetInstance().GetComponent<BoosterView>();
            booster.transform.SetParent(GameView.EnemysContainer);
            booster.Spawn(SpawnDesc.Type, config);
        }
    }
}
