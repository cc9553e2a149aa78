/*
 * Shows the tutorial screen carried by ShowTutorialSignal. It first dispatches an application
 * pause with PauseWithoutScreen, the state for which PauseCommand skips its pause screen. It then
 * shows the tutorial screen and adds it to the level controller's DoneTutorials.
 */
using PSUI;
using strange.extensions.command.impl;         
using strange.extensions.signal.impl;
using UnityEngine;

namespace velrabex
{
    public class ShowTutorialSignal : Signal<PSScreenType>
    {
        
    }

    public class ShowTutorialCommand : Command
    {
        [Inject (GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }

        [Inject]
        public PSScreenType TutorialScreen { get; private set; }

        public override void Execute()
        {
            Debug.Log("ShowTutorialCommand _tutorialKey" + TutorialScreen);
            ApplicationPauseSignal.Dispatch(PauseState.PauseWithoutScreen);
            PSManager.I.ShowScreen(TutorialScreen);
            LevelController.DoneTutorials.Add(TutorialScreen);
        }
    }
}
