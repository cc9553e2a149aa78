/*
 * Runs the shop screen, which offers two rewarded-video offers (buttons 1 and 2) and five in-app
 * products (buttons 3 to 7). Start fills the price labels from IAPService and starts a repeating
 * OnTick that refreshes the lives and booster counters and the button states. launchAd, onAdShown
 * and onAdWatched share adLaunching and currentAd to track one video at a time. Purchase waits for
 * the store's completion signal before granting the product through BuyPowerUpsSignal.
 */
using UnityEngine;
using UnityEngine.UI;
using dorridor;
using strange.extensions.mediation.impl;

namespace velrabex
{
	public class ShopScreen : View
	{
		[SerializeField]
		private ButtonView _button1;
		[SerializeField] 
		private ButtonView _button2;
		[SerializeField]
		private ButtonView _button3;
		/// <summary>
		/// Price labels for buttons 3 to 7; Start replaces each one only when the store returns a
		/// price for its product.
		/// </summary>
		[SerializeField] 
		private Text _price3;
		[SerializeField] 
		private ButtonView _button4;
		[SerializeField] 
		private Text _price4;
		[SerializeField] 
		private ButtonView _button5;
		[SerializeField]
		private Text _price5;
		[SerializeField]
		private ButtonView _button6;
		[SerializeField]
		private Text _price6;
		[SerializeField]
		private ButtonView _button7;
		[SerializeField]
		private Text _price7;
		[SerializeField]
		private ButtonView _buttonBack;
		[SerializeField]
		private Text _cubesValue;
		[SerializeField]
		private Text _freeLivesText;
		[SerializeField]
		private Text _boostersValue;
		[SerializeField]
		private GameObject _notBought;
		[SerializeField]
		private GameObject _bought;

		/// <summary>
		/// Calls OnTick repeatedly from Start until OnDestroy stops it.
		/// </summary>
		private InvokeRepiter _repiter = new InvokeRepiter();

		/// <summary>
		/// True from launchAd until onAdShown; while it is set, OnTick will not re-enable the ad
		/// buttons.
		/// </summary>
		private bool adLaunching = false;
		/// <summary>
		/// Holds the reward the pending video will grant; it is reset to None after a failed show
		/// or after any watched callback.
		/// </summary>
		private AdType currentAd = AdType.None;

		[Inject]
		public GameController GameController { get; private set; }

		[Inject]
		public BuyPowerUpsSignal BuyPowerUpsSignal { get; private set; }

		[Inject]
		public IAPService IAPService { get; private set; }

		[Inject]
		public HideShopScreen HideShopScreen { get; private set; }

		/// <summary>
		/// Handlers are attached here and removed one for one in OnDestroy.
		/// </summary>
		protected override void Awake ()
		{
			base.Awake ();
			_button1.releaseSignal.AddListener (OnButton1);
			_button2.releaseSignal.AddListener (OnButton2);
			_button3.releaseSignal.AddListener (OnButton3);
			_button4.releaseSignal.AddListener (OnButton4);
			_button5.releaseSignal.AddListener (OnButton5);
			_button6.releaseSignal.AddListener (OnButton6);
			_button7.releaseSignal.AddListener (OnButton7);
			_buttonBack.releaseSignal.AddListener (OnButtonBack);
		}

		protected override void Start ()
		{
			base.Start ();

			NoodleBackHandler.backHandlerInstance.setupBackAction(OnButtonBack, gameObject);
			NoodleAdHandler.setShownListener(onAdShown);
			NoodleAdHandler.setWatchedListener(onAdWatched);

			_cubesValue.font = NoodleUnityFonts.getUnityFont(string.Empty, false);
			_freeLivesText.font = NoodleUnityFonts.getUnityFont(string.Empty, false);
			_boostersValue.font = NoodleUnityFonts.getUnityFont(string.Empty, false);

			string price3;

			// If the store cannot price a product, the label keeps the text it already had.
			if (IAPService.TryGetPrice ("500_cubes", out price3)) {
				_price3.text = price3;
			}

			string price4;

			if (IAPService.TryGetPrice ("infinity_cubes", out price4)) {
				_price4.text = price4;
			}

			string price5;

			if (IAPService.TryGetPrice ("6_boosters", out price5)) {
				_price5.text = price5;
			}

			string price6;

			if (IAPService.TryGetPrice ("30_boosters", out price6)) {
				_price6.text = price6;
			}

			string price7;

			if (IAPService.TryGetPrice ("100_boosters", out price7)) {
				_price7.text = price7;
			}

			_repiter.Start(OnTick, 1f);
			_freeLivesText.font = NoodleUnityFonts.getUnityFont(string.Empty, false);
			// The localized template receives MAX_RECHARGED_LIVES as its argument.
			_freeLivesText.text = string.Format(Localizator.Instance.Get("%txt_get_lives_f_f"), MainConfig.MAX_RECHARGED_LIVES);
			
			// Called directly so the counters and buttons are filled during Start.
			OnTick ();
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();

			_repiter.Stop();

			_button1.releaseSignal.RemoveListener (OnButton1);
			_button2.releaseSignal.RemoveListener (OnButton2);
			_button3.releaseSignal.RemoveListener (OnButton3);
			_button4.releaseSignal.RemoveListener (OnButton4);
			_button5.releaseSignal.RemoveListener (OnButton5);
			_button6.releaseSignal.RemoveListener (OnButton6);
			_button7.releaseSignal.RemoveListener (OnButton7);
			_buttonBack.releaseSignal.RemoveListener (OnButtonBack);

			// Tells listeners that the shop is gone once the view is destroyed.
			HideShopScreen.Dispatch();
		}

		private void OnTick()
		{

			// _button1.enabled is used as the state of both ad buttons. They are enabled only when
			// a video is available and no launch is pending, and they are dimmed to 0.5 when no
			// video is available.
			if (NoodleAdHandler.isVideoAdAvailable() && !_button1.enabled && !adLaunching)
			{
				_button1.enableButton(1f, 1f, 1f);
				_button2.enableButton(1f, 1f, 1f);
			}
			else if (!NoodleAdHandler.isVideoAdAvailable() && _button1.enabled)
			{
				_button1.disableButton(0.5f, 0.5f, 0.5f);
				_button2.disableButton(0.5f, 0.5f, 0.5f);
			}
						
			var isUnlimited = MainModel.I.IsUnlimited;
			if (isUnlimited) {
				_cubesValue.text = "X "+Localizator.Instance.Get("%txt_infinity");
			} else {
				var lives = MainModel.I.Lives;
				// With 3 lives this yields a small-sized localized label, then "3", then a larger
				// "X".
				_cubesValue.text = string.Format("<size=20>{0}</size> {1}<size=25>X</size>", Localizator.Instance.Get("%txt_lives"), lives);
			}

			var boosterCount = MainModel.I.GetBoosterCount (ElementType.BR1);

			_boostersValue.text = string.Format("<size=20>{0}</size> {1}<size=25>X</size>", Localizator.Instance.Get("%txt_boosters"), boosterCount);

			_notBought.SetActive (!isUnlimited);
			_bought.SetActive (isUnlimited);

			// This runs after the ad branch, so while unlimited it overrides that branch for
			// _button1 on every tick.
			if (isUnlimited) {
				_button1.disableButton (0.5f, 0.5f, 0.5f);
				_button3.disableButton (0.5f, 0.5f, 0.5f);
				_button4.disableButton (0.5f, 0.5f, 0.5f);
			}
		}

		private void OnButtonBack()
		{
			// Removes this screen's back action, and keeps back disabled until the screen has
			// finished hiding.
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			NoodleBackHandler.backHandlerInstance.enableAfterHide(gameObject);
			PSManager.I.HideScreen();
		}

		private void OnButton1()
		{
			launchAd(AdType.Lives);
			// adLaunching is already true at this point, so this refresh leaves the ad buttons
			// disabled.
			OnTick ();
		}

		private void OnButton2()
		{
			launchAd(AdType.Boosters);
			OnTick ();
		}

		private void OnButton3()
		{
			Purchase ("500_cubes", PowerUpsType.Cube1);
		}

		private void OnButton4()
		{
			Purchase ("infinity_cubes", PowerUpsType.InfinityCubes);
		}

		private void OnButton5()
		{
			Purchase ("6_boosters", PowerUpsType.Booster1);
		}

		private void OnButton6()
		{
			Purchase ("30_boosters", PowerUpsType.Booster2);
		}

		private void OnButton7()
		{
			Purchase ("100_boosters", PowerUpsType.Booster3);
		}

		/// <summary>
		/// Does nothing when the store is unavailable; otherwise it subscribes before starting the
		/// purchase, so the completion is not missed.
		/// </summary>
		private void Purchase(string product, PowerUpsType type) {
			if (!IAPService.IsAvailable ()) {
				Debug.LogWarning ("Purchase "+product+" is not available");
				return;
			}

			IAPService.PurchaseCompletedSignal.AddOnce ((success, productId) => {
				// Completions for other products are ignored; a failed purchase still refreshes
				// the display but grants nothing.
				if (productId == product) {
					if (success) {
						BuyPowerUpsSignal.Dispatch (type);
					}
					OnTick ();
				}
			});

			IAPService.Purchase (product);
		}

		/// <summary>
		/// Ends with OnTick, which applies the ad-availability and unlimited rules again on top of
		/// the blanket state.
		/// </summary>
		private void setButtonsEnabled(bool status)
		{
			if (status)
			{
				_button1.enableButton(1f, 1f, 1f);
				_button2.enableButton(1f, 1f, 1f);
				_button3.enableButton(1f, 1f, 1f);
				_button4.enableButton(1f, 1f, 1f);
				_button5.enableButton(1f, 1f, 1f);
				_button6.enableButton(1f, 1f, 1f);
				_button7.enableButton(1f, 1f, 1f);
				// The back button uses its own colours: (0,1,0) when enabled and (0,0.5,0) when
				// disabled.
				_buttonBack.enableButton(0f, 1f, 0f);
			}
			else
			{
				_button1.disableButton(0.5f, 0.5f, 0.5f);
				_button2.disableButton(0.5f, 0.5f, 0.5f);
				_button3.disableButton(0.5f, 0.5f, 0.5f);
				_button4.disableButton(0.5f, 0.5f, 0.5f);
				_button5.disableButton(0.5f, 0.5f, 0.5f);
				_button6.disableButton(0.5f, 0.5f, 0.5f);
				_button7.disableButton(0.5f, 0.5f, 0.5f);
				_buttonBack.disableButton(0f, 0.5f, 0f);
			}

			this.OnTick ();
		}

		private void launchAd(AdType type)
		{
			// This must be set before setButtonsEnabled(false), because the OnTick at its end
			// would otherwise re-enable buttons 1 and 2 while a video is available.
			adLaunching = true;
			setButtonsEnabled(false);
			currentAd = type;
			NoodleAdHandler.showVideoAd();
		}

		private void onAdShown(bool success)
		{
			adLaunching = false;
			setButtonsEnabled(true);
			// After a failed show, currentAd is cleared so that a later watched callback grants
			// nothing.
			if (!success)
				currentAd = AdType.None;
		}

		private void onAdWatched(bool completed)
		{
			if (completed)
			{
				// Lives ads grant CubeFree and booster ads grant BoosterFree; any other value,
				// including None, grants nothing.
				switch (currentAd)
				{
					case AdType.Lives:
						BuyPowerUpsSignal.Dispatch(PowerUpsType.CubeFree);
						break;
					case AdType.Boosters:
						BuyPowerUpsSignal.Dispatch(PowerUpsType.BoosterFree);
						break;
				}
			}

			// Cleared whether or not the video was completed, so one video grants at most one
			// reward.
			currentAd = AdType.None;
		}
	}
}
