/*
 * Stops the running level and picks the next screen by outcome. A cancelled level returns to level
 * selection with no other effect. A win may unlock the next level before the game over screen is
 * shown. A loss costs a life and is recorded before the lose screen is shown.
 */
using DG.Tweening;
using PSUI;
using strange.extensions.command.impl;         
using strange.extensions.injector;
using UnityEngine;

namespace velrabex
{
    public class LevelStopCommand : Command
    {

		[Inject]
		public LevelController LevelController { get; private set; }

		[Inject]
		public MainModel MainModel { get; private set; }

		[Inject]
        public PlayFabService PlayFabService { get; private set; }

		[Inject]
        public GameController GameController { get; private set; }

        public override void Execute()
		{			
			LevelController.Stop ();
            int levelNumber = LevelController.LevelDesc.LevelNumber;


            if (LevelController.IsCancel)
            {
              
                CoroutineExecuter.Execute(()=>{
                    PSManager.I.ShowScreen(PSScreenType.SelectLevelScreen);
                },0.5f);
                return;
            }
            if (LevelController.IsWin)
			{

                // Only winning the newest unlocked level unlocks another. With UnlockedLevels 4,
                // winning level 4 raises it to 5 and publishes 5, while winning level 2 changes
                // nothing.
                if (LevelsConfig.GetLevelsCount() >= MainModel.UnlockedLevels && levelNumber == MainModel.UnlockedLevels)
	            {
					LevelController.MaxCompletedLevel = levelNumber;
	                MainModel.UnlockedLevels++;

                    AnalyticTrack.LogCompleteLevel(levelNumber, LevelController.Time, MainModel.I.GetLevelLoses(levelNumber));
                    PlayFabService.PublishScore(MainModel.UnlockedLevels);

                }

			    float time = 0.1f;
                if (LevelController.IsBossSpawned)
			        time = 1.3f;

                CoroutineExecuter.Execute(()=>{
                    PSManager.I.ShowScreen(PSScreenType.GameoverScreen);
                },time);

			}
			else
			{
                GameController.RemoveLive();


                CoroutineExecuter.Execute(()=>{
                    PSManager.I.ShowScreen(PSScreenType.GameoverLoseScreen);
                }, 0.5f);

				// The loss is logged with the lose count read before SetLoseLevel is called for
				// this level.
				AnalyticTrack.LogLoseLevel(levelNumber, LevelController.Time, MainModel.I.GetLevelLoses(levelNumber));
                MainModel.I.SetLoseLevel(levelNumber);
			}
        }
    }
}
