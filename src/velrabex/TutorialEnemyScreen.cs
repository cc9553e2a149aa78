using UnityEngine;
using UnityEngine.UI;
using dorridor;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace velrabex
{
	/// <summary>
	/// Enemy tutorial: same timing as the crystal one, but it returns to the HUD instead of hiding
	/// the screen.
	/// </summary>
	public class TutorialEnemyScreen : View
	{
		private object ANIMATION = UniqueAnimationId.Get();

		[Inject]
		public LevelController LevelController { get; private set; }

		[Inject]
		public CloseTutorialSignal CloseTutorialSignal { get; private set; }

		[Inject]
		public InputSignal InputSignal { get; private set; }
		[Inject]
		public TouchInput TouchInput { get; private set; }
		[Inject]
		public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
		
		protected override void Start ()
		{
			base.Start ();
			Sequence seq = DOTween.Sequence ().SetId(ANIMATION);
			seq.AppendInterval(0.5f)
				.AppendCallback (OnShow)
				.AppendInterval (4f)
				.AppendCallback (OnHide);
		}

		void OnShow()
		{
			TouchInput.IsTouchActive = true;
			InputSignal.AddListener(OnInput);
		}

		private void OnInput(Side2D side)
		{
			OnHide ();
		}

		private void OnHide()
		{
			// Kills the 4 s timeout when a tap closes the tutorial, and removes the listener
			// whichever way it closes, so a later tap or move does not call OnHide again.
			DOTween.Kill (ANIMATION);
			InputSignal.RemoveListener(OnInput);
			ApplicationPauseSignal.Dispatch(PauseState.UnPause);
			CloseTutorialSignal.Dispatch (PSUI.PSScreenType.TutorialEnemy);
			PSManager.I.ShowScreen(PSUI.PSScreenType.HUDScreen);

		}
	}
}
