/*
 * Handles BuyPowerUpsSignal by granting the reward for the injected PowerUpsType, then saving.
 * Each branch plays the buy sound after granting. Every type, including one that matches no
 * branch, ends with a local save and then a cloud save.
 */
using strange.extensions.signal.impl;

namespace velrabex
{
    public class BuyPowerUpsSignal : Signal<PowerUpsType>
    {

    }

    public class BuyPowerUpsCommand : strange.extensions.command.impl.Command
    {
        [Inject]
        public GameController GameController { get; private set; }

        [Inject]
        public MainModel MainModel { get; private set; }

        [Inject]
        public PowerUpsType Element { get; private set; }

        [Inject]
        public StorageService StorageService { get; private set; }


        public override void Execute()
        {
            if (Element == PowerUpsType.Recharge)
            {
                // Recharge adds MainConfig.MAX_RECHARGED_LIVES lives, while Cube1 below adds a
                // fixed 500.
                GameController.AddLives(MainConfig.MAX_RECHARGED_LIVES);
                SoundManager.Play(FX.Buy);
            }
            else if (Element == PowerUpsType.BoosterFree)
            {
                MainModel.AddBooster(ElementType.BR1, 1);
                SoundManager.Play(FX.Buy);
            }
            else if (Element == PowerUpsType.Cube1)
            {
                GameController.AddLives(500);
                SoundManager.Play(FX.Buy);
            }
            else if (Element == PowerUpsType.InfinityCubes)
            {
                // The unlimited purchase only takes effect once; when the flag is already set, no
                // sound plays, but the save still runs.
                if (!MainModel.IsUnlimited)
                {
                    MainModel.IsUnlimited = true;
                    SoundManager.Play(FX.Buy);
                }
            }
            else if (Element == PowerUpsType.Booster1)
            {
                // The booster packs add 6, 30 and 100 BR1 boosters, against 1 for BoosterFree.
                MainModel.AddBooster(ElementType.BR1, 6);
                SoundManager.Play(FX.Buy);
            }
            else if (Element == PowerUpsType.Booster2)
            {
                MainModel.AddBooster(ElementType.BR1, 30);
                SoundManager.Play(FX.Buy);
            }
            else if (Element == PowerUpsType.Booster3)
            {
                MainModel.AddBooster(ElementType.BR1, 100);
                SoundManager.Play(FX.Buy);
            }

            // Local storage is saved before the cloud save, so the cloud copy follows the state
            // just written.
            StorageService.Save();
            NoodleCloudSave.Save();
        }
    }
}
