/*
 * Gives the player one temporary BR1 booster for the booster tutorial. The screen closes when
 * BoosterUsedSignal fires, and on destroy it takes the booster back if it was never used.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace velrabex
{
	public class ShowBoosterTutorialSignal : strange.extensions.signal.impl.Signal<bool>
	{
	}
	public class Tutorial2Screen : View
	{
		[SerializeField]
        public ButtonView _useBoosterButton;
        /// <summary>
        /// Set by OnUseBooster; it decides whether OnDestroy removes the granted booster.
        /// </summary>
        private bool _isBoosterUsed=false;
        /// <summary>
        /// Stays true unless Start has run, so OnDestroy undoes only what Start did.
        /// </summary>
        private bool _isFogotRemoveScreenFromScene = true;

        [Inject]
        public ShowBoosterTutorialSignal ShowBoosterTutorialSignal { get; private set; }

        [Inject]
        public BoosterUsedSignal BoosterUsedSignal { get; private set; }
        [Inject]
        public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
        
		protected override void Start ()
		{
			base.Start ();
			MainModel.I.AddBooster (ElementType.BR1, 1);
            MainModel.I.IsTempBooster = true; 
			BoosterUsedSignal.AddListener (OnUseBooster);
            // The true value shows the tutorial; OnDestroy sends false to end it.
            ShowBoosterTutorialSignal.Dispatch(true);
            _isFogotRemoveScreenFromScene = false;
        }

		protected override void OnDestroy ()
		{
			BoosterUsedSignal.RemoveListener (OnUseBooster);
			if (!_isFogotRemoveScreenFromScene)
			{
				ShowBoosterTutorialSignal.Dispatch(false);
				if (!_isBoosterUsed)
				{
					MainModel.I.RemoveBooster(ElementType.BR1);
					MainModel.I.IsTempBooster = false;
				}
				ApplicationPauseSignal.Dispatch(PauseState.UnPause);
				Debug.Log("ApplicationPauseSignal UnPause");
			}
			base.OnDestroy ();

		}

		private void OnUseBooster()
		{
			Debug.Log("OnUseBooster");
            // The booster is now spent, so the temporary flag is cleared here instead of in
            // OnDestroy.
            MainModel.I.IsTempBooster = false;
			_isBoosterUsed = true;
			PSManager.I.HideScreen();
		}
	}
}
