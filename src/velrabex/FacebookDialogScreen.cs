/*
 * Dialog that either sends a Facebook app invite or first logs the player in. The first Facebook
 * press sets _isConnecting, which then blocks both buttons, and nothing in this class clears it.
 * If already logged in, it invites and hides. Otherwise it shows a wait dialog, subscribes once to
 * PlayFabService.FinishLoadingSignal and starts the login. When that signal fires,
 * OnLoggedinToFacebook closes the screens.
 */
namespace velrabex
{
	using dorridor;
	using DG.Tweening;
	using PSUI;
	using strange.extensions.mediation.impl;
	using UnityEngine;
	using UnityEngine.UI;

	public class FacebookDialogScreen : View
	{
		[Inject]
		public FBService FBService { get; private set; }

		[Inject]
		public PlayFabService PlayFabService { get; private set; }

		[SerializeField]
		private ButtonView _buttonBack;

        [SerializeField]
        private ButtonView _buttonFacebook;

        /// <summary>
        /// Guards both handlers, so repeated presses during a connection attempt are ignored.
        /// </summary>
        private bool _isConnecting;

		protected override void Awake()
		{
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

            NoodleBackHandler.backHandlerInstance.setupBackAction(OnButtonBack, gameObject);

            _buttonBack.releaseSignal.AddListener(OnButtonBack);
            _buttonFacebook.releaseSignal.AddListener(OnFacebookButton);
		}

		protected override void OnDestroy()
		{
			_buttonBack.releaseSignal.RemoveListener(OnButtonBack);
            _buttonFacebook.releaseSignal.RemoveListener(OnFacebookButton);
			base.OnDestroy();
		}

		private void OnButtonBack()
		{
            if (_isConnecting) {
                return;
            }

			NoodleBackHandler.backHandlerInstance.PopStack();
            NoodleBackHandler.backHandlerInstance.backEnabled = false;
			NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);
			PSManager.I.HideScreen();
		}

        private void OnFacebookButton() {
            if (_isConnecting) {
                return;
            }

            NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;

            _isConnecting = true;
            if (FBService.IsLoggedIn()) {
                FBService.AppInvite();
                NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);
                PSManager.I.HideScreen();
            }
            else {
                PSManager.I.ShowScreen(PSUI.PSScreenType.SimpleWaitDialogScreen);
                // The listener is subscribed before Login is called, so a signal raised during
                // Login is still received.
                PlayFabService.FinishLoadingSignal.AddOnce(OnLoggedinToFacebook);
                FBService.Login();
            }

        }

        /// <summary>
        /// Two hides close the wait dialog and then this dialog; the success flag is ignored.
        /// </summary>
        private void OnLoggedinToFacebook(bool success) {
            PSManager.I.HideScreen();
            PSManager.I.HideScreen();
        }
	}
}
