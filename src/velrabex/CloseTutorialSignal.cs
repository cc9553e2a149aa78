/*
 * Signal carrying a tutorial screen type. Its command resumes the Back1 music track with the two
 * 0.5f arguments and dispatches UnPause through ApplicationPauseSignal.
 */
using strange.extensions.signal.impl;

namespace velrabex
{
    public class CloseTutorialSignal : Signal<PSUI.PSScreenType>
    {

    }

    /// <summary>
    /// Bound to CloseTutorialSignal in MainContext; the injected screen type does not change what
    /// Execute does.
    /// </summary>
    public class CloseTutorialCommand : strange.extensions.command.impl.Command
    {
        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }


        [Inject]
        public PSUI.PSScreenType TutorialScreen { get; private set; }

        public override void Execute()
        {
            SoundManager.Play(Music.Back1, 0.5f, 0.5f);
            ApplicationPauseSignal.Dispatch(PauseState.UnPause);

        }
    }
}
