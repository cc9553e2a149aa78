/*
 * Modal dialog that offers two choices: go back or open the shop. Start registers OnButtonBack
 * both as the back-handler action and as a button listener, and OnDestroy removes the button
 * listeners. Both handlers pop the back stack and disable back handling before hiding this screen.
 * The shop path then shows ShopScreen.
 */
namespace velrabex {
	using dorridor;
	using DG.Tweening;
	using PSUI;
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using UnityEngine.UI;

	public class BuyDialogScreen : View {
		[SerializeField]
		private ButtonView _buttonBack;
		[SerializeField]
		private ButtonView _buttonShop;

		protected override void Awake() {
			base.Awake();
		}

		protected override void Start() {
			base.Start();

            NoodleBackHandler.backHandlerInstance.setupBackAction(OnButtonBack, gameObject);

            _buttonBack.releaseSignal.AddListener(OnButtonBack);
            _buttonShop.releaseSignal.AddListener(OnShopButton);

		}

		protected override void OnDestroy() {
			_buttonBack.releaseSignal.RemoveListener(OnButtonBack);
			_buttonShop.releaseSignal.RemoveListener(OnShopButton);
			base.OnDestroy();
		}

		private void OnButtonBack() {
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			// Only the back path calls enableAfterHide; the shop path hides without it and goes
			// straight to ShopScreen.
			NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);
			PSManager.I.HideScreen();
		}

		private void OnShopButton() {
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			PSManager.I.HideScreen();
			PSManager.I.ShowScreen(PSUI.PSScreenType.ShopScreen);
		}
	}
}
