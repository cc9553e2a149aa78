/*
 * Runs the in-game overlay: a booster button with its count, a pause button and a clock that shows
 * the remaining booster time. Start pushes OnPause onto the back stack, and OnPause pops it when
 * the game is paused. Update pushes it again each frame once it is not on top and the game is not
 * paused. Signals for booster use, collection and the booster tutorial refresh the count label and
 * the booster's sorting order. OnDestroy removes the pause entry only if it is still on top.
 */
namespace velrabex
{
	using strange.extensions.mediation.impl;
	using UnityEngine.UI;
	using UnityEngine;
	using DG.Tweening;
	using System;
	
	public class HUDScreen : View
	{
		[Inject]
		public BoosterUseSignal BoosterUseSignal { get; private set; }
		
		[Inject]
		public BoosterEndUseSignal BoosterEndUseSignal{ get; private set; }
		
		[Inject]
		public MainModel MainModel { get; private set; }
		
		[Inject]
		public CollectBoosterSignal CollectBoosterSignal { get; private set; }

		[Inject]
		public ApplicationPauseSignal ApplicationPauseSignal { get; private set; }
		
		[Inject]
		public LevelController LevelController { get; private set; }
		
		[Inject]
		public BoosterUsedSignal BoosterUsedSignal { get; private set; }
		
		[Inject]
		public KeyEscapeSignal KeyEscapeSignal { get; private set; }
		
		[Inject]
		public ShowBoosterTutorialSignal ShowBoosterTutorialSignal { get; private set; }

		[SerializeField]
		ButtonView _buttonBooster1;
		[SerializeField]
		ButtonView _buttonPause;

		[SerializeField]
		Text _bosster1Count;

		[SerializeField]
		Image _clockImage;
		[SerializeField]
		Text _clockText;
		
		[SerializeField]
		Canvas _boosterCanvas;
		[SerializeField]
		RendererOrderSetting _boosterOrderSetting;
		
		[SerializeField]
		GameObject _boosterEffect;
		
		protected override void Awake()
		{
			base.Awake();
			_boosterEffect.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();
						
			NoodleBackHandler.backHandlerInstance.PushToBackStack(OnPause);
			NoodleBackHandler.backHandlerInstance.backEnabled = true;
					
			_buttonBooster1.releaseSignal.AddListener(OnButtonBooster);
			_buttonPause.releaseSignal.AddListener(OnPause);

			ShowBoosterTutorialSignal.AddListener(OnShowBoosterTutorial);
			BoosterUsedSignal.AddListener(OnBoosterUsed);
			CollectBoosterSignal.AddListener(OnCollect);

			// Start shows only the BR1 count. OnCollect also shows the count of whatever type was
			// collected.
			_bosster1Count.text = "x" + MainModel.GetBoosterCount(ElementType.BR1);

			UpdateClock();
		}

		protected override void OnDestroy()
		{
			// Removes the pause entry pushed in Start or Update, so back does not call into a
			// destroyed view; once OnPause has popped it, another screen's entry is left alone.
			if(NoodleBackHandler.backHandlerInstance.PeekBackStack() == new NoodleBackHandler.BackDelegate(OnPause))
			{
				NoodleBackHandler.backHandlerInstance.PopStack();
				NoodleBackHandler.backHandlerInstance.backEnabled = false;
			}
			
			_buttonBooster1.releaseSignal.RemoveListener(OnButtonBooster);
			_buttonPause.releaseSignal.RemoveListener(OnPause);

			ShowBoosterTutorialSignal.RemoveListener(OnShowBoosterTutorial);
			BoosterUsedSignal.RemoveListener(OnBoosterUsed);
			KeyEscapeSignal.RemoveListener(OnQuit);
			CollectBoosterSignal.RemoveListener(OnCollect);
			base.OnDestroy();
		}

		/// <summary>
		/// Does nothing outside active play, and the entry then stays on the back stack. Otherwise
		/// it pops its own entry before dispatching the pause.
		/// </summary>
		void OnPause()
		{
			if(!LevelController.InGame)
			{
				return;
			}
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			ApplicationPauseSignal.Dispatch(PauseState.Pause);
		}
		
		/// <summary>
		/// Runs every frame, so the clock and the back stack entry are checked each frame.
		/// </summary>
		void Update()
		{
			UpdateClock();
			
			// Delegates compare equal by target and method, so a new delegate built from OnPause
			// matches the entry pushed earlier.
			if(NoodleBackHandler.backHandlerInstance.PeekBackStack() == new NoodleBackHandler.BackDelegate(OnPause))
			{
				return;
			}
			
			if(LevelController.IsPause)
			{
				return;
			}
			
			// Pushes the entry back once the top is something else and the game is not paused, for
			// example after a pause screen has popped its own entry.
			NoodleBackHandler.backHandlerInstance.PushToBackStack(OnPause);
			NoodleBackHandler.backHandlerInstance.backEnabled = true;
		}
		
		object ANIMATION_BOOSTER_FX = UniqueAnimationId.Get();
		
		/// <summary>
		/// Killing the previous sequence first means a new use restarts the BOOSTER_TIME timer.
		/// Otherwise an older sequence could hide the effect early.
		/// </summary>
		void OnBoosterUsed()
		{
			_bosster1Count.text = "x" + MainModel.GetBoosterCount(ElementType.BR1);

			DOTween.Kill(ANIMATION_BOOSTER_FX);
			
			// The zero interval puts the activation into the sequence's first update instead of
			// running it right away.
			DOTween.Sequence()
						 .SetId(ANIMATION_BOOSTER_FX)
						 .AppendInterval(0)
						 .AppendCallback(()=>{
						 	_boosterEffect.SetActive(true);
						 })
						 .AppendInterval(MainConfig.BOOSTER_TIME)
						 .AppendCallback(()=>{
						 	_boosterEffect.SetActive(false);
						 });
		}
		
		/// <summary>
		/// The fill is BoosterSeconds / BOOSTER_TIME. Example: 7.6 s left of 10 gives a fill of
		/// 0.76 and the text "7", because the cast truncates.
		/// </summary>
		void UpdateClock()
		{
			if(LevelController.BoosterSeconds > 0)
			{
				_clockImage.enabled = true;
				_clockText.enabled = true;

				float boosterPercentage = LevelController.BoosterSeconds / MainConfig.BOOSTER_TIME;
				
				_clockImage.fillAmount = boosterPercentage;
				int seconds = (int)LevelController.BoosterSeconds;
				_clockText.text = String.Format("{0}<size=15> </size><size=30>{1}</size>", seconds, "s");
			}
			else
			{
				_clockImage.enabled = false;
				_clockText.enabled = false;
			}
		}

		void OnCollect(ElementType type)
		{
			int count = MainModel.GetBoosterCount(type);
			Debug.Log("Collect2  " + count);
			Text text = GetText(type);
			text.text = "x" + count;
		}
	private void OnButtonBooster()
		{
			if(!LevelController.InGame)
			{
				return;
			}
			
			// The count is read after the dispatch, so the label shows the number after the use.
			BoosterUseSignal.Dispatch(false);
			
			int count = MainModel.GetBoosterCount(ElementType.BR1);
			Text text = GetText(ElementType.BR1);
			text.text = "x"+count;
		}

		Text GetText(ElementType type)
		{
			if(type == ElementType.BR1)
			{
				return _bosster1Count;
			}
			return null;
		}		

		/// <summary>
		/// Showing the tutorial lifts the booster canvas to order 12 and its renderers to 11.
		/// Hiding it sets both back to 0.
		/// </summary>
		void OnShowBoosterTutorial(bool show)
		{
			if(show)
			{
				_boosterCanvas.sortingOrder = 12;
				_boosterOrderSetting.SetOrder(11);
			}
			else
			{
				_boosterCanvas.sortingOrder = 0;
				_boosterOrderSetting.SetOrder(0);
			}

			int count = MainModel.GetBoosterCount(ElementType.BR1);
			Text text = GetText(ElementType.BR1);
			text.text = "x"+count;
		}
		
		void OnQuit()
		{
			OnPause();
		}
	}
}
