/*
 * Shows the movement tutorial. The level is paused without an input lock, touch input is switched
 * on after one second, and the first input closes the screen. Closing unpauses the application and
 * reports the tutorial as closed.
 */
using UnityEngine;
using UnityEngine.UI;
using dorridor;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace velrabex
{
	public class Tutorial1Screen : View
	{
		private object ANIMATION = UniqueAnimationId.Get();

		[Inject]
		public LevelController LevelController { get; private set; }
		[Inject]
		public InputSignal InputSignal { get; private set; }
		[Inject]
		public CloseTutorialSignal CloseTutorialSignal { get; private set; }
		[Inject]
		public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
		[Inject]
		public TouchInput TouchInput { get; private set; }

		protected override void Start ()
		{
			base.Start ();
			InputSignal.AddListener (OnInput);
			LevelController.Pause(PauseState.PauseWithoutInputLock);

			Sequence seq = DOTween.Sequence ().SetId(ANIMATION);

			// The one-second delay keeps an early touch from dismissing the tutorial.
			seq.AppendInterval (1f).AppendCallback (() => {
				TouchInput.IsTouchActive = true;
				InputSignal.AddListener (OnInput);
			});
		}

		private void OnInput(Side2D side)
		{
			// Unsubscribes first so that the screen closes only once.
			InputSignal.RemoveListener (OnInput);
			ApplicationPauseSignal.Dispatch(PauseState.UnPause);
			CloseTutorialSignal.Dispatch (PSUI.PSScreenType.TutorialMove);
			PSManager.I.HideScreen();
		}

		protected override void OnDestroy ()
		{
			// Killing the sequence keeps its callback from running after the screen is destroyed.
			DOTween.Kill (ANIMATION);
			InputSignal.RemoveListener (OnInput);
			base.OnDestroy ();
		}
	}
}
