/*
 * Shows a dimmed wait message while IAPService restores purchases. The back button and back key do
 * nothing until RestoreCompletedSignal reports a result. The result then sets the message and
 * unlocks closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace velrabex
{
	public class WaitDialogScreen : View
	{
		[SerializeField]
		private Text _message;
		[SerializeField]
		private ButtonView _buttonBack;
		[SerializeField]
		private CanvasGroup _alphaGroup;

		private bool _isButtonActive = false;

		[Inject]
		public IAPService IAPService { get; private set; }

		protected override void Awake ()
		{
			base.Awake ();
			// Stays at 0.3 until OnWaitEnd raises it to 1 as the cue that the dialog can be
			// closed.
			_alphaGroup.alpha = 0.3f;
			_message.text = Localizator.Instance.Get("%wait_restore").ToUpper();
		}

		protected override void Start ()
		{
			base.Start ();
			_message.font = NoodleUnityFonts.getUnityFont(string.Empty, false);

			// Routes the back key to OnButtonBack, but keeps the back key disabled until the
			// restore ends.
			NoodleBackHandler.backHandlerInstance.PushToBackStack(OnButtonBack);
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			
			_buttonBack.enambleEffect = false; 
			_buttonBack.releaseSignal.AddListener(OnButtonBack);

			IAPService.RestoreCompletedSignal.AddListener (OnWaitEnd);
		}

		protected override void OnDestroy ()
		{
			_buttonBack.releaseSignal.RemoveListener(OnButtonBack);
			IAPService.RestoreCompletedSignal.RemoveListener (OnWaitEnd);
			base.OnDestroy ();
		}

		private void OnButtonBack()
		{
			// Ignored until OnWaitEnd runs, so the dialog cannot close mid-restore.
			if (!_isButtonActive)
				return;

			PSManager.I.HideScreen();
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);	
		}

		private void OnWaitEnd(ProcessResult result)
		{
			// Every result other than Success shows the failure text.
			if (result == ProcessResult.Success)
				_message.text = Localizator.Instance.Get("%wait_restore_success").ToUpper();
			else
				_message.text = Localizator.Instance.Get("%wait_restore_fail").ToUpper();

			_buttonBack.enambleEffect = true;
			_alphaGroup.alpha = 1f;
			_isButtonActive = true;
			NoodleBackHandler.backHandlerInstance.backEnabled = true;
		}
	}
}
