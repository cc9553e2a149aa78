/*
 * Runs the out-of-lives screen. A one-second repeater, plus an immediate call in Start, refreshes
 * the lives count, the recharge countdown and its clock, toggles the video-ad button by ad
 * availability, and closes the screen once lives reach the configured maximum. The video button
 * shows an ad whose watched callback dispatches a free-cube reward, and the purchase button buys
 * infinity cubes and dispatches that power-up on success. Every close path goes through Hide,
 * which acts at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.mediation.impl;

namespace velrabex
{
	public class RecharchScreen : View
	{
		[SerializeField]
		private ButtonView _button1;

		[SerializeField]
		private ButtonView _button2;

		[SerializeField]
		private ButtonView _buttonBack;
		
		[SerializeField]
		private Text _remainingCubes;

		[SerializeField]
		private Text _rechargeText;

		[SerializeField]
		private Image _arrow;

		[SerializeField]
		private Image _clockBack;

		[SerializeField]
		private Text _getLivesText;

		[Inject]
		public IAPService IAPService
		{
			get;
			private set;
		}

		[Inject]
		public GameController GameController
		{
			get;
			private set;
		}

		[Inject]
		public MainConfig MainConfig
		{
			get;
			private set;
		}

		[Inject]
		public MainModel MainModel
		{
			get;
			private set;
		}

		[Inject]
		public BuyPowerUpsSignal BuyPowerUpsSignal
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

		/// <summary>
		/// Set by Hide so later ticks, back presses and ad callbacks cannot pop the back stack or
		/// hide the screen a second time.
		/// </summary>
		private bool _isHided;
		private InvokeRepiter _repiter = new InvokeRepiter();
		/// <summary>
		/// True from the video tap until the ad-shown callback, so OnTick does not re-enable the
		/// button while an ad is starting.
		/// </summary>
		private bool adLaunching;

		protected override void Awake()
		{
			base.Awake ();

			_button1.releaseSignal.AddListener(OnButton1);
			_button2.releaseSignal.AddListener(OnButton2);
			_buttonBack.releaseSignal.AddListener(OnBack);
		}

		private void OnTick()
		{
			// The video button is enabled only when an ad is available and none is starting, and
			// disabled as soon as none is available; the enabled checks keep either call from
			// repeating every second.
			if(NoodleAdHandler.isVideoAdAvailable() &&
			   	!_button1.enabled && !adLaunching)
			{
				_button1.enableButton(1f, 1f, 1f);
			}else if(!NoodleAdHandler.isVideoAdAvailable() &&
			         _button1.enabled){
				_button1.disableButton(0.5f, 0.5f, 0.5f);
			}

			// The recharge time is truncated to whole seconds for both the label and the clock.
			int seconds = (int)this.GameController.GetRechargeTime();
			this._remainingCubes.text = Localizator.Instance.Get("%txt_remaning_lives") + " " + this.MainModel.Lives;
			// The localized prefix, the number and the localized unit are joined with rich-text
			// size tags, the unit drawn at size 30.
			this._rechargeText.text = string.Format(Localizator.Instance.Get("%txt_recharge_in") + " {0}<size=20> </size><size=30>{1}</size>", seconds, Localizator.Instance.Get("%s"));

			UpdateClock(seconds);

			// Reaching the configured maximum, by recharge or by a purchase, closes the screen
			// without a tap.
			if(this.MainModel.Lives >= MainConfig.MAX_RECHARGED_LIVES)
			{
				Hide();
			}
		}

		private void UpdateClock(int seconds)
		{
			// One full arrow turn per 60 seconds: 30 seconds gives 0.5, so the arrow turns to -180
			// degrees and the fill is 0.5. The 0.95-second tween ends before the next one-second
			// tick.
			float minutes = seconds / 60f;
			
			float angle = 360f * minutes;
			
			RectTransform rt = this._arrow.GetComponent<RectTransform>();
			
			rt.DOLocalRotate(new Vector3(0f, 0f, -angle), 0.95f);
			this._clockBack.fillAmount = 1 - minutes;
		}

		protected override void Start()
		{
			base.Start();

			_remainingCubes.font = NoodleUnityFonts.getUnityFont("", false); 
			_rechargeText.font = NoodleUnityFonts.getUnityFont("", false);
			_getLivesText.font = NoodleUnityFonts.getUnityFont("", false);

			NoodleBackHandler.backHandlerInstance.setupBackAction(OnBack, this.gameObject);
		
			NoodleAdHandler.setShownListener(new NoodleAdHandler.IncentivizedShown(onAdShown));
			NoodleAdHandler.setWatchedListener(new NoodleAdHandler.IncentivizedWatched(onAdWatched));

			_getLivesText.text = string.Format( Localizator.Instance.Get("%txt_get_lives_f_f"), MainConfig.MAX_RECHARGED_LIVES );

			this.KeyEscapeSignal.AddListener(OnBack);
			// Lives are refreshed before the first tick so the initial labels use current values.
			this.GameController.UpdateLives();

			_repiter.Start(OnTick, 1f);
			// Ticks once now so the labels are filled before the repeater's first call.
			OnTick();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			_repiter.Stop();

			_button1.releaseSignal.RemoveListener(OnButton1);
			_button2.releaseSignal.RemoveListener(OnButton2);
			_buttonBack.releaseSignal.RemoveListener(OnBack);

			this.KeyEscapeSignal.RemoveListener(OnBack);
		}

		private void OnButton1()
		{
			// The button is dimmed and adLaunching set before the ad is requested; onAdShown
			// undoes both.
			_button1.disableButton(0.5f, 0.5f, 0.5f);
			adLaunching = true;
			NoodleAdHandler.showVideoAd ();
		}
		
		private void OnButton2()
		{
			string product = "infinity_cubes";
			PowerUpsType type = PowerUpsType.InfinityCubes;
			// Each tap adds a fresh one-shot listener that acts only on a successful purchase of
			// this product id: it dispatches the infinity-cubes power-up and ticks, so the labels
			// and the maximum-lives check run at once.
			this.IAPService.PurchaseCompletedSignal.AddOnce( (success, productId) => 
			                                                {
				if(success && productId == product)
				{
					this.BuyPowerUpsSignal.Dispatch(type);
					OnTick();
				}
			});

			this.IAPService.Purchase(product);
		}
		
		private void OnBack()
		{
			Hide();
		}

		private void Hide()
		{
			if(_isHided) return;
			
			// Pops this screen's back entry, turns back handling off and passes this object to
			// enableAfterHide, then asks the screen manager to hide the top screen.
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			NoodleBackHandler.backHandlerInstance.enableAfterHide(this.gameObject);
			
			PSManager.I.HideScreen();
			_isHided = true;
		}


		/// <summary>
		/// Only a completed view earns the free-cube reward; an ad closed early dispatches nothing.
		/// </summary>
		private void onAdWatched(bool completed) 
		{
			if(completed)
			{
				this.BuyPowerUpsSignal.Dispatch(PowerUpsType.CubeFree);
			}
		}
		
		private void onAdShown(bool success) 
		{
			adLaunching = false;
			// The button is checked because the callback can arrive after this view is destroyed;
			// a successful show also closes the screen.
			if(_button1 != null) _button1.enableButton(1, 1, 1);
			if(success)
			{
				Hide();
			}
		}
	}
}
