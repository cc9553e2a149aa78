/*
 * Drives the settings panel. On Start it wires each button and the escape signal to handlers,
 * syncs the sound and Facebook toggles and the language label from the model and services, hides
 * both restore messages and starts a one-second repeater that polls the social service. Handlers
 * mostly forward to injected services, or flip model state and then redraw the matching widget, so
 * the model stays the source of what is shown. OnDestroy stops the repeater and removes every
 * signal listener that Start added, so the two lists must be kept in step.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;

namespace velrabex
{
	public class OptionsScreen : View
	{
		[SerializeField]
		private ButtonView _buttonBack;
		
		[SerializeField]
		private ButtonToggleView buttonSoundOn;
		
		[SerializeField]
		private ButtonView buttonLeaderboard;
		
		[SerializeField]
		private ButtonView buttonAchievement;
		
		[SerializeField]
		private ButtonView buttonRestore;
		
		[SerializeField]
		private ButtonToggleView buttonFacebook;
		
		[SerializeField]
		private ButtonView buttonLocalization;
		
		[SerializeField]
		private ButtonView buttonMoreGames;
		
		[SerializeField]
		private Text languageText;
		
		[SerializeField]
		private Text soundText;
		
		[SerializeField]
		private GameObject restoreMessage;
		
		[SerializeField]
		private GameObject restoreMessageWaiting;
		
		[SerializeField]
		private ButtonView buttonRestoreGreat;
		
		[SerializeField]
		private Image flagImage;

		// Remove for IOS
		[SerializeField]
		private GameObject[] removeIOS;

		// Remove for Android
		[SerializeField]
		private GameObject[] removeAndroid;
		

		[Inject]
		public GameController GameController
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
		public MainConfig MainConfig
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

		[Inject]
		public SocialService SocialService
		{
			get;
			private set;
		}

		[Inject]
		public IAPService IAPService
		{
			get;
			private set;
		}

		[Inject]
		public FBService FBService
		{
			get;
			private set;
		}

		/// <summary>
		/// Started in Start with a one-second period and stopped in OnDestroy.
		/// </summary>
		private InvokeRepiter _repiter = new InvokeRepiter();

		protected override void Start()
		{
			base.Start();

			// Registers OnBack with the shared back handler for this screen's object, so the back
			// handler, the back button and the escape signal all end in OnBack.
			NoodleBackHandler.backHandlerInstance.setupBackAction(OnBack, this.gameObject);
			
			// The debug overlay appears only in debug builds, and OnDestroy hides it again under
			// the same check.
			if(Debug.isDebugBuild)
			{
				DBMain.Show();
			}

			_buttonBack.releaseSignal.AddListener(OnBack);
			this.KeyEscapeSignal.AddListener(OnBack);
			
			buttonSoundOn.releaseSignal.AddListener(OnButtonSound);
			
			buttonLeaderboard.releaseSignal.AddListener(OnButtonLeaderboard);
			buttonAchievement.releaseSignal.AddListener(OnButtonAchievement);
			
			buttonRestore.releaseSignal.AddListener(OnButtonRestore);
			
			buttonRestoreGreat.releaseSignal.AddListener(OnRestoreMessageButton);

			buttonLocalization.releaseSignal.AddListener(OnLanguageButton);

			buttonMoreGames.releaseSignal.AddListener(OnButtonMoreGames);
			
			buttonFacebook.releaseSignal.AddListener(OnButtonFacebook);
			this.FBService.LoggedInSignal.AddListener(OnFacebookLoggedIn);

			// Syncs both toggles from the model and the Facebook session before any tap, so the
			// serialized scene state does not decide what is shown.
			UpdateTogleSound();
			UpdateFacebookStatus();

			// The language label and flag are refreshed only when the model's current language has
			// an entry in the config; otherwise the scene's default text and flag stay.
			LocalizeDesc desc = this.MainConfig.Localizations.Find( l => l.ShortName == this.MainModel.CurrentLanguage );

			if(desc != null)
			{
				UpdateLanguage(Localizator.Instance.Get("%language_name"));	
			}

			restoreMessage.SetActive(false);
			restoreMessageWaiting.SetActive(false);
			
			_repiter.Start(OnTick, 1f);

			// Destroys each object listed in removeAndroid when the screen starts.
			for(int i=0; i<removeAndroid.Length; i++){
				Destroy(removeAndroid[i]);
			}
		}

		protected override void OnDestroy()
		{
			if(Debug.isDebugBuild)
			{
				DBMain.Hide();
			}

			// Polling stops before teardown so OnTick is not invoked on this view after it is
			// destroyed.
			_repiter.Stop();

			base.OnDestroy();

			_buttonBack.releaseSignal.RemoveListener(OnBack);
			this.KeyEscapeSignal.RemoveListener(OnBack);

			buttonSoundOn.releaseSignal.RemoveListener(OnButtonSound);
			buttonLeaderboard.releaseSignal.RemoveListener(OnButtonLeaderboard);
			buttonAchievement.releaseSignal.RemoveListener(OnButtonAchievement);
			buttonRestore.releaseSignal.RemoveListener(OnButtonRestore);
			buttonRestoreGreat.releaseSignal.RemoveListener(OnRestoreMessageButton);
			buttonLocalization.releaseSignal.RemoveListener(OnLanguageButton);
			buttonMoreGames.releaseSignal.RemoveListener(OnButtonMoreGames);

			buttonFacebook.releaseSignal.RemoveListener(OnButtonFacebook);
			this.FBService.LoggedInSignal.RemoveListener(OnFacebookLoggedIn);
		}

		private void OnTick()
		{
			this.SocialService.UpdateAuthCancelled();
		}

		/// <summary>
		/// Pops this screen's entry from the back stack and turns back handling off before asking
		/// the screen manager for the home screen.
		/// </summary>
		private void OnBack()
		{
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			PSManager.I.ShowScreen(PSUI.PSScreenType.HomeScreen);
		}

		private void OnButtonSound()
		{
			// The model's mute flag is flipped first, then the toggle and label are redrawn from
			// it.
			this.MainModel.MuteSound = !this.MainModel.MuteSound;

			UpdateTogleSound();
		}

		private void OnButtonLeaderboard()
		{
			this.SocialService.ShowLeaderboard();
		}

		private void OnButtonAchievement()
		{
			this.SocialService.ShowAchievements();
		}

		private void UpdateTogleSound()
		{
			// The toggle's on state means muted: with MuteSound true the toggle is set and the
			// label shows the sound-off text.
			this.buttonSoundOn.Toggle = this.MainModel.MuteSound;

			if(this.MainModel.MuteSound)
			{
				Localizator.Instance.UpdateText(soundText, "%txt_sound_off");
			}
			else
			{
				Localizator.Instance.UpdateText(soundText, "%txt_sound_on");
			}
		}

		private void OnLanguageButton()
		{
			Debug.Log(this.MainModel.CurrentLanguage);
			// Takes the entry NextElement returns relative to the one whose short name matches the
			// current language, stores its short name on the model and reloads the localizer, so
			// the language name read below is already in the new language.
			LocalizeDesc desc = this.MainConfig.Localizations.NextElement( d => d.ShortName == this.MainModel.CurrentLanguage );
			this.MainModel.CurrentLanguage = desc.ShortName;
			Localizator.Instance.UpdateLocal(this.MainModel.CurrentLanguage);

			UpdateLanguage(Localizator.Instance.Get("%language_name"));	
		}

		private void UpdateLanguage(string name)
		{
			// The font is reapplied each time, then the localized name is shown with a flag loaded
			// from Resources at flags/<short name>; a missing sprite loads as null and leaves the
			// image without one.
			this.languageText.font = NoodleUnityFonts.getUnityFont("", false);
			this.languageText.text = name;
			Sprite sprite = Resources.Load<Sprite>("flags/" + this.MainModel.CurrentLanguage);

			this.flagImage.sprite = sprite;
		}

		private void OnButtonRestore()
		{
			this.IAPService.Restore();
		}

		private void OnButtonMoreGames()
		{
			NoodleNewsClient.ShowMoreGames();
		}

		private void OnButtonFacebook()
		{
			// Taps while a login is in progress are ignored, so Login is not started twice.
			if(this.FBService.IsLogginProcess) return;
			
			// Logging out clears the toggle at once; a login's result reaches the toggle later,
			// through LoggedInSignal and OnFacebookLoggedIn.
			if(this.FBService.IsLoggedIn())
			{
				this.FBService.Logout();
				buttonFacebook.Toggle = false;
			}
			else
			{
				this.FBService.Login();
			}
		}

		private void OnRestoreMessageButton()
		{
			this.restoreMessage.SetActive(false);
		}

		/// <summary>
		/// The success flag is ignored; IsLoggedIn is read again, so the toggle shows the real
		/// session state after either outcome.
		/// </summary>
		private void OnFacebookLoggedIn(bool success)
		{
			UpdateFacebookStatus();
		}

		private void UpdateFacebookStatus()
		{
			this.buttonFacebook.Toggle = this.FBService.IsLoggedIn();
		}

	}
}
