/*
 * Handles BoosterUseSignal, whose bool becomes IsCollected. A collected booster activates
 * directly. A stocked booster activates only when at least one BR1 remains in MainModel. With no
 * stock, the game pauses, the shop opens and the command stays alive until HideShopScreen fires,
 * then tries again. Activation sets LevelController's booster state, notifies every spawned player
 * and dispatches BoosterUsedSignal.
 */
using UnityEngine;
using strange.extensions.signal.impl;
using PSUI;

namespace velrabex
{
    public class BoosterUseSignal : Signal<bool>
    {
    }

    public class BoosterUsedSignal : Signal
    {
    }

    public class BoosterUseCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public BoosterEndUseSignal BoosterEndUseSignal { get; private set; }

        [Inject]
        public LevelController LevelController { get; private set; }

        [Inject]
        public HideShopScreen HideShopScreen { get; private set; }

        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }

        [Inject]
        public BoosterUsedSignal BoosterUsedSignal { get; private set; }

        [Inject]
        public bool IsCollected { get; private set; }


        public override void Execute()
        {
            if (!IsCollected && MainModel.I.GetBoosterCount(ElementType.BR1) <= 0)
            {
                ApplicationPauseSignal.Dispatch(PauseState.PauseWithoutScreen);
                HideShopScreen.AddListener(ShopHided);

                PSManager.I.ShowScreen(PSUI.PSScreenType.ShopScreen);

                // Retain keeps the command from being released when Execute returns, so ShopHided
                // can still run later; ShopHided calls Release.
                Retain();

                return;
            }
            UseBooster();
        }

        void ShopHided()
        {
            // The listener is removed first so that later shop closes don't call into this
            // finished command.
            HideShopScreen.RemoveListener(ShopHided);
            Release();

            ApplicationPauseSignal.Dispatch(PauseState.UnPause);

            UseBooster();
        }

        void UseBooster()
        {
            // The stock is checked again because the shop may close without a purchase; in that
            // case nothing is activated and no signal is dispatched.
            if (!IsCollected)
            {
                if (MainModel.I.GetBoosterCount(ElementType.BR1) <= 0)
                {
                    return;
                }

                MainModel.I.RemoveBooster(ElementType.BR1);
            }

            // The remaining time is reset to MainConfig.BOOSTER_TIME on every activation,
            // including one made while a booster is already running.
            LevelController.CurrentBooster = ElementType.BR1;
            LevelController.BoosterSeconds = MainConfig.BOOSTER_TIME;

            foreach (var playerView in LevelController.SpawnedPlayers)
            {
                playerView.UseBooster(IsCollected);
            }

            BoosterUsedSignal.Dispatch();
        }
    }
}
