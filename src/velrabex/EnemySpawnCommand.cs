/*
 * Turns a spawn description into enemies or a boss placed under the game view's enemy container.
 * Execute gets the spawn configs from SpawnHelper and spawns those with no wait at once. The rest
 * run later on DOTween sequences tagged with the level controller's spawn-wait id. The command is
 * retained while spawns are pending, and a counter that each spawn decrements releases it after
 * the last one.
 */
using DG.Tweening;
using PSUI;
using strange.extensions.command.impl;         
using UnityEngine;

namespace velrabex
{
    public class EnemySpawnCommand : Command
    {
        /// <summary>
        /// Number of spawns still to run; it is set from the config count in Execute and counted
        /// down in Spawn.
        /// </summary>
        private int _count;

        [Inject (GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public MainConfig MainConfig { get; private set; }

        [Inject]
        public SpawnDesc SpawnDesc { get; private set; }

        [Inject]
        public StepDesc StepDesc { get; private set; }

        [Inject]
        public EnemyEndSpawnSignal EnemyEndSpawnSignal { get; private set; }

        [Inject]
        public BossSpawnSignal BossSpawnSignal { get; private set; }

        public override void Execute()
        {
			Retain ();
            var spawnConfigs = SpawnHelper.SpawnExecute(SpawnDesc, LevelController);
			_count = spawnConfigs.Count;

			spawnConfigs.ForEach(config =>

            {
                if (config.wait == 0)
                {
					Spawn(config);
					SpawnDesc.IsFirstSpawnded = true;
					return;
                }

                // Wait is counted in steps and scaled by E1_MOVE_SPEAD and the level step time.
                // For example, wait 2 with E1_MOVE_SPEAD 0.5 and StepTime 1 gives a 1-second
                // interval.
                float time = config.wait * MainConfig.E1_MOVE_SPEAD * LevelController.LevelDesc.StepTime;
                DOTween.Sequence().SetId(LevelController.SPAWN_SCHEME_WAIT).AppendInterval(time).AppendCallback(() =>
					{				
						Spawn(config);
					});
                SpawnDesc.IsFirstSpawnded = true;
			});
        }

		private void Spawn(SpawnConfig config)
		{
			// Scheduled spawns can fire after the level has ended, and this check drops them.
			if (!LevelController.InGame)
				return;
			
			// Bosses are loaded from Resources by the spawn type's name and stored as CurrentBoss;
			// regular enemies come from a pool bound under the spawn type.
			if (SpawnDesc.Type.IsBoss())
			{
				BossSpawnSignal.Dispatch();

				var prefab = Resources.Load<GameObject>(SpawnDesc.Type.ToString());
				var boss = Object.Instantiate(prefab).GetComponent<BossView>();
				boss.transform.SetParent(GameView.EnemysContainer);
				boss.Spawn(StepDesc, SpawnDesc);
				LevelController.CurrentBoss = boss;
			}
			else
			{
				var pool = injectionBinder.GetInstance < strange.extensions.pool.api.IPool<GameObject>>(SpawnDesc.Type);
				var enemy = pool.GetInstance().GetComponent<EnemyView>();
				enemy.transform.SetParent(GameView.EnemysContainer);

				enemy.Spawn(StepDesc, config, SpawnDesc, LevelController);
                    
				EnemyEndSpawnSignal.Dispatch(enemy);
			}

			_count--;
			if (_count == 0)
				Release();
		}
    }
}
