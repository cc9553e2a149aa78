using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using dorridor;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace velrabex
{
	/// <summary>
	/// Crystal tutorial: resets the first player, takes taps after 0.5 s and closes on a tap or
	/// after 4 s more.
	/// </summary>
	public class TutorialCristalScreen : View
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
			// First() throws if no player has spawned, so this screen needs at least one spawned
			// player.
			var player = LevelController.SpawnedPlayers.First ();
			player.ResetPosition ();

			Sequence seq = DOTween.Sequence ().SetId(ANIMATION);

			seq.AppendInterval(0.5f)
				.AppendCallback (() => onShow ())
				.AppendInterval (4f)
				.AppendCallback (() => OnHide ());
		}

		void onShow()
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
			// Killing the sequence stops the timed OnHide after a tap, and removing the listener
			// keeps a later move from calling it after the timeout, so the tutorial closes only once.
			DOTween.Kill (ANIMATION);
			InputSignal.RemoveListener(OnInput);
			ApplicationPauseSignal.Dispatch(PauseState.UnPause);
			CloseTutorialSignal.Dispatch (PSUI.PSScreenType.TutorialCristal);
			PSManager.I.HideScreen();
		}
	}
}
