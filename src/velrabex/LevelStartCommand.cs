/*
 * Starts a level. It clears the level controller, records the level as current and swaps the
 * loaded level view. It then hands the controller start with the level's description to
 * CoroutineExecuter, dispatches a player spawn and logs the start.
 */
using PSUI;
using strange.extensions.command.impl;         
using strange.extensions.injector;
using UnityEngine;

namespace velrabex
{
    public class LevelStartCommand : Command
    {
        [Inject (GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public int LevelNumber { get; private set; }

        [Inject]
        public MainModel MainModel { get; private set; }

        [Inject]
        public PlayerSpawnSignal PlayerSpawnSignal { get; private set; }

        [Inject]
        public ShareService ShareService { get; private set; }

        public override void Execute()
        {
            LevelController.ClearForce();
            LevelDesc desc = LevelsConfig.GetLevelDesc(LevelNumber);
			MainModel.CurrentLevel = LevelNumber;
			ShareService.StartLevel (LevelNumber);
			GameView.UnloadLastLevel();
            GameView.LoadLevel(MainModel.CurrentLevel);

			// Replaying the newest unlocked level clears MaxCompletedLevel; LevelStopCommand sets
			// it again only when that level is won.
			if(LevelNumber == MainModel.UnlockedLevels){
				LevelController.MaxCompletedLevel = 0;
			}
		
            CoroutineExecuter.Execute(() => { LevelController.Start(desc); }, 1.21f);
            PlayerSpawnSignal.Dispatch(new PlayerSpawnDesc());
			AnalyticTrack.LogStartLevel (LevelNumber);
		}

        private bool IsNewBack(int newLevel)
        {
            // Levels map to worlds in blocks of ten, so level 10 is world 1 and level 11 is world
            // 2.
            int lastWorld = ((MainModel.CurrentLevel - 1)/ 10) + 1;
            int newWorld = ((newLevel - 1)/ 10) + 1;
            return (newWorld != lastWorld);
        }
    }
}
