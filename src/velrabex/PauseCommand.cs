/*
 * Applies a pause or unpause request while a level is running. Static fields keep whether the game
 * is paused and which pause state was used, so a later command can tell what to undo. Pausing
 * pauses the level controller and, depending on the state, shows the pause screen and disables
 * touch. Unpausing first hides the screen if one was shown.
 */
using PSUI;
using strange.extensions.command.impl;         
using UnityEngine;

namespace velrabex
{
    public class PauseCommand : Command
    {

        [Inject]
        public GameController GameController { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }


        [Inject]
        public PauseState PauseState { get; private set; }


        [Inject]
        public TouchInput TouchInput { get; private set; }

        public static bool _isPaused;
        public static PauseState _lastState = PauseState.UnPause;

        public override void Execute()
        {
            if (!LevelController.InGame)
                return;
            
            Retain();

            // A request that matches the current state is ignored, such as a second pause while
            // already paused.
            if (PauseState.IsPause() && !_isPaused)
            {
                LevelController.Pause(PauseState);
                _isPaused = true;
                if (PauseState != PauseState.PauseWithoutScreen)
                    PSManager.I.ShowScreen(PSScreenType.PauseScreen);
				                         
                if (PauseState != PauseState.PauseWithoutInputLock)
                    TouchInput.IsTouchActive = false;
                
                _lastState = PauseState;
            }
            else if (!PauseState.IsPause() && _isPaused)
            {
                if (_lastState != PauseState.PauseWithoutScreen)
                {
                    PSManager.I.HideScreen();
                    // After hiding the screen, OnUnPause is handed to CoroutineExecuter with 0.7.
                    // OnUnPause releases the retain taken above.
                    CoroutineExecuter.Execute(OnUnPause, 0.7f);
                }
                else
                {
                    OnUnPause();
                }

            }
        }

        private void OnUnPause()
        {
            LevelController.Pause(PauseState.UnPause);
            _isPaused = false;
            _lastState = PauseState.UnPause;
            if (PauseState != PauseState.PauseWithoutInputLock)
                TouchInput.IsTouchActive = true;
            
            Release();
        }
    }
}
