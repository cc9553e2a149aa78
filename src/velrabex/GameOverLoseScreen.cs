/*
 * Lose screen that shows the level number, remaining lives and a laughing boss, and offers retry,
 * recharge, menu or shop. Start fills the texts, spawns the boss, fades the light in, and
 * refreshes lives every second through _repiter. It also counts losses so the buy dialog can
 * appear, and shows an interstitial ad. Buttons are wired in Awake and unwired in OnDestroy, which
 * also stops the repeater and kills every tween under ANIMATION_KEY. The menu handler is reachable
 * from the button, the back handler and KeyEscapeSignal.
 */
namespace velrabex
{
    using dorridor;
    using DG.Tweening;
    using PSUI;
    using strange.extensions.mediation.impl;
    using UnityEngine;
    using UnityEngine.UI;

    public class GameOverLoseScreen : View
	{
		[Inject]
		public StartLevelSignal StartLevelSignal { get; private set; }

		[Inject]
		public LevelController LevelController { get; private set; }

		[Inject]
		public GameController GameController { get; private set; }

		[Inject]
		public KeyEscapeSignal KeyEscapeSignal { get; private set; }

		[SerializeField]
		private ButtonView _buttonAgain;

		[SerializeField]
		private ButtonView _buttonGetCubes;

		[SerializeField]
		private ButtonView _buttonMenu;

		[SerializeField]
		private Text _textLevelNumber;

		[SerializeField]
		private ButtonView _buttonShop;

		[SerializeField]
		private Light _light;

		[SerializeField]
		private Text _remainingCubes;

		private int _levelNumber;

		/// <summary>
		/// One key groups this screen's tweens, so a single DOTween.Kill stops the light fade and
		/// the delayed buy-dialog sequence together.
		/// </summary>
		object ANIMATION_KEY = UniqueAnimationId.Get();
		InvokeRepiter _repiter = new InvokeRepiter();

        protected override void Awake() {
            base.Awake();

            _buttonAgain.releaseSignal.AddListener(OnButtonAgain);
            _buttonGetCubes.releaseSignal.AddListener(OnButtonGetCubes);
            _buttonMenu.releaseSignal.AddListener(OnButtonMenu);
            _buttonShop.releaseSignal.AddListener(OnButtonShop);

            _light.gameObject.SetActive(false);
        }

        protected override void Start() {
            base.Start();

            _remainingCubes.font = NoodleUnityFonts.getUnityFont();
            _textLevelNumber.font = NoodleUnityFonts.getUnityFont();

            NoodleBackHandler.backHandlerInstance.setupBackAction(OnButtonMenu, gameObject);
            KeyEscapeSignal.AddListener(OnButtonMenu);

            _textLevelNumber.text = LevelController.LevelDesc.LevelNumber.ToString();
            _levelNumber = LevelController.LevelDesc.LevelNumber;

            LoadBoss();

            _light.intensity = 0f;
            _light.gameObject.SetActive(true);

            _light.DOIntensity(1f, 1f)
                               .SetId(ANIMATION_KEY);

            GameController.UpdateLives();
            // The repeater ticks every second, and the direct call fills the lives text at once
            // instead of after the first tick.
            _repiter.Start(OnTick, 1f);
            OnTick();

            SoundManager.Play(FX.Lose);

            // With CurrentLevel 5 and CountLevelLoses 4, the buy dialog is queued and the counter
            // resets to 0; with the counter at 2, it only rises to 3. Below level 4 the counter
            // keeps rising.
            if (MainModel.I.CurrentLevel >= 4 && MainModel.I.CountLevelLoses >= 4) {

                // The 2-second wait carries ANIMATION_KEY, so any button that kills the key before
                // then cancels the dialog.
                DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .AppendInterval(2).AppendCallback(() => {
                    PSManager.I.ShowScreen(PSUI.PSScreenType.BuyDialogScreen);
                });
                MainModel.I.CountLevelLoses = 0;

            }
            else {
                MainModel.I.CountLevelLoses++;
            }

            NoodleAdHandler.showInterstitial();
        }

        protected override void OnDestroy() {
            _repiter.Stop();

            _buttonAgain.releaseSignal.RemoveListener(OnButtonAgain);
            _buttonGetCubes.releaseSignal.RemoveListener(OnButtonGetCubes);
            _buttonMenu.releaseSignal.RemoveListener(OnButtonMenu);
            _buttonShop.releaseSignal.RemoveListener(OnButtonShop);

            KeyEscapeSignal.RemoveListener(OnButtonMenu);

            DOTween.Kill(ANIMATION_KEY);

            base.OnDestroy();
        }

        private void OnTick() {
            // Unlimited lives always show Again and hide the recharge button.
            if (MainModel.I.IsUnlimited) {
                _remainingCubes.text = Localizator.Instance.Get("%txt_remaning_lives") + " " + Localizator.Instance.Get("%txt_infinity");
                _buttonAgain.gameObject.SetActive(true);
                _buttonGetCubes.gameObject.SetActive(false);
            }
            else {
                GameController.UpdateLives();
                int lives = MainModel.I.Lives;

                _remainingCubes.text = Localizator.Instance.Get("%txt_remaning_lives") + " " + lives;
                // For example, 3 lives show Again and 0 lives show GetCubes.
                _buttonAgain.gameObject.SetActive(lives > 0);
                _buttonGetCubes.gameObject.SetActive(lives == 0);
            }
        }

        private void OnButtonAgain() {
            NoodleBackHandler.backHandlerInstance.PopStack();
            NoodleBackHandler.backHandlerInstance.backEnabled = false;
            // Existing tweens are killed before the fade-out starts, which also cancels a pending
            // buy dialog.
            DOTween.Kill(ANIMATION_KEY);

            PSManager.I.HideScreen();

            _light.DOIntensity(0f, 1f)
                               .SetId(ANIMATION_KEY);

            // The same level restarts 0.05 s later.
            CoroutineExecuter.Execute(() => StartLevelSignal.Dispatch(LevelController.LevelDesc.LevelNumber), 0.05f);
        }

        private void OnButtonGetCubes() {
            // This repeats the visibility rule from OnTick, so recharge opens only with no lives
            // and no unlimited mode.
            if (MainModel.I.IsUnlimited || MainModel.I.Lives > 0) {
                return;
            }

            DOTween.Kill(ANIMATION_KEY);
            PSManager.I.ShowScreen(PSUI.PSScreenType.RechargeScreen);
        }

        private void OnButtonMenu() {
            NoodleBackHandler.backHandlerInstance.PopStack();
            NoodleBackHandler.backHandlerInstance.backEnabled = false;
            DOTween.Kill(ANIMATION_KEY);

            PSManager.I.ShowScreen(PSUI.PSScreenType.SelectLevelScreen);
        }

        private void OnButtonShop() {
            DOTween.Kill(ANIMATION_KEY);

            PSManager.I.ShowScreen(PSUI.PSScreenType.ShopScreen);
        }

        private void LoadBoss() {
            // Bosses change every ten levels: levels 1–10 load "B1", and level 25 gives 24/10+1 =
            // 3, so it loads "B3".
            var bossName = "B" + ((_levelNumber-1) / 10+1);
            var bossPrefab = Resources.Load<BossView>(bossName);
            var boss = Instantiate(bossPrefab);
            boss.SpawnOnScreen();

            // The boss is moved to the UI layer and parented with worldPositionStays false, so the
            // local position, scale and rotation below are relative to this screen.
            boss.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI"));
            boss.transform.SetParent(transform, false);
            boss.transform.localPosition = new Vector3(0f, 0f, -300);
            boss.transform.localScale = new Vector3(60f, 60f, 60f);
            boss.transform.localEulerAngles = new Vector3(-38f, 18.7f, -12.7f);

            boss.AnimateLaughter();
        }
    }
}
