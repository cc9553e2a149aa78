/*
 * Shows a pause overlay with two exits. Play starts a three-second countdown coroutine that ticks
 * the label down once per second and then dispatches UnPause; Menu dispatches UnPause at once,
 * cancels the level through LevelController and closes the screen. Both exits pop the back-stack
 * entry that Start pushes, and OnPlay is the action pushed, so the back key resumes play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using strange.extensions.mediation.impl;


namespace velrabex
{
	public class PauseScreen : View
	{
		[SerializeField]
		private ButtonView _buttonMenu;

		[SerializeField]
		private ButtonView _buttonPlay;

		[SerializeField]
		private Text _counterText;

		[SerializeField]
		private GameObject _paused;

		/// <summary>
		/// Countdown length in seconds; _counter starts from it in Awake and WaitResume counts it
		/// down.
		/// </summary>
		private const int _maxCount = 3;

		private int _counter;

		[Inject]
		public LevelController LevelController
		{
			get;
			private set;
		}

		[Inject]
		public ApplicationPauseSignal ApplicationPauseSignal
		{
			get;
			private set;
		}

		[Inject]
		public StopLevelSignal StopLevelSignal
		{
			get;
			private set;
		}

		[Inject]
		public KeyEscapeSignal KeyEscapeSignal
		{
			get;
			private set;
		}

		protected override void Awake()
		{
			base.Awake();
			
			_counter = _maxCount;
			
			_buttonMenu.releaseSignal.AddListener(OnMenu);
			_buttonPlay.releaseSignal.AddListener(OnPlay);
			
			// The screen opens in the paused state: the counter label is hidden and the paused
			// banner shown until OnPlay swaps them.
			_counterText.gameObject.SetActive(false);
			_paused.SetActive(true);
		}

		protected override void Start()
		{
			base.Start();

			NoodleBackHandler.backHandlerInstance.PushToBackStack(OnPlay);
			NoodleBackHandler.backHandlerInstance.enableAfterShow(this.gameObject);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			_buttonMenu.releaseSignal.RemoveListener(OnMenu);
			_buttonPlay.releaseSignal.RemoveListener(OnPlay);

			this.KeyEscapeSignal.RemoveListener(OnMenu);
		}
		
		private void OnMenu()
		{
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			NoodleBackHandler.backHandlerInstance.PopStack();
			PSManager.I.HideScreen();

			this.ApplicationPauseSignal.Dispatch(PauseState.UnPause);

			LevelController.Cancel();

			StopCoroutine(WaitResume());
		}
		
		private void OnPlay()
		{
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;

			_counterText.gameObject.SetActive(true);
			_counterText.text = _maxCount.ToString();
			_paused.SetActive(false);

			// The countdown is handed to CoroutineExecuter rather than started on this view.
			CoroutineExecuter.Execute(WaitResume());
		}

		private IEnumerator WaitResume()
		{
			// With _counter at 3 the label reads 3, then 2, 1 and 0 one second apart, and UnPause
			// is dispatched right after 0 is shown.
			while(_counter > 0)
			{
				yield return new WaitForSeconds(1);
				
				_counter--;
				
				// The label is checked because the coroutine is not run by this view; Unity's null
				// check is false for a destroyed Text.
				if(_counterText != null) _counterText.text = _counter.ToString();
			}
			
			this.ApplicationPauseSignal.Dispatch(PauseState.UnPause);
		}
	}
}
