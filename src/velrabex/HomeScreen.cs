/*
 * Runs the title screen: play, options and a Facebook button. Play shrinks the title and slides it
 * up while it opens level select. The Facebook button is shown only when the player is not logged
 * in. Pressing it shows a wait dialog and starts the login. When PlayFabService reports that
 * loading has finished, the dialog is hidden and a success continues as if play was pressed. Title
 * tweens share the ANIMATION id, so OnDestroy can kill them.
 */
namespace velrabex
{
	using UnityEngine;
	using UnityEngine.UI;
	using PSUI;
	using DG.Tweening;
	using strange.extensions.mediation.impl;
	
	public class HomeScreen : View
	{
		[Inject]
		public KeyEscapeSignal KeyEscapeSignal { get; private set; }
		
		[Inject]
		public FBService FBService{ get; private set; }
		
		[Inject]
		public PlayFabService PlayFabService{ get; private set; }
		
		[SerializeField]
		ButtonView _buttonSkip;
		[SerializeField]
		ButtonView _buttonFacebook;
		[SerializeField]
		ButtonView _buttonOption;
		[SerializeField]
		Transform _titleTransform;
		
		object ANIMATION = UniqueAnimationId.Get();
		
		protected override void Awake()
		{
			base.Awake();
			
            _buttonOption.releaseSignal.AddListener(OnButtonOptions);
            _buttonSkip.releaseSignal.AddListener(OnButtonPlay);
            _buttonFacebook.releaseSignal.AddListener(OnButtonFacebook);
		}
		
		protected override void Start()
		{
			base.Start();
			
			NoodleBackHandler.backHandlerInstance.enableAfterShow(gameObject);
			
			_buttonFacebook.gameObject.SetActive(!FBService.IsLoggedIn());
			
			SoundManager.Play(Music.Start, 0.5f, 0.5f);
		}

		protected override void OnDestroy()
		{
            _buttonOption.releaseSignal.RemoveListener(OnButtonOptions);
           	_buttonSkip.releaseSignal.RemoveListener(OnButtonPlay);
           	_buttonFacebook.releaseSignal.RemoveListener(OnButtonFacebook);
			
			KeyEscapeSignal.RemoveListener(OnQuit);
						
			base.OnDestroy();
			
			DOTween.Kill(ANIMATION);
		}
		
		void OnButtonPlay()
        {
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			
			// Scales to 0 and moves up 1000 over 0.3 s, running alongside the screen switch.
			_titleTransform.DOScale(0f, 0.3f).SetId(ANIMATION);
			_titleTransform.DOLocalMoveY(1000, 0.3f).SetId(ANIMATION);
			
			PSManager.I.ShowScreen(PSScreenType.SelectLevelScreen);
		}

        void OnButtonOptions()
        {
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			PSManager.I.ShowScreen(PSScreenType.OptionsScreen);
        }

		void OnButtonFacebook()
		{			
			if(FBService.IsLoggedIn())
			{
				Debug.LogWarning("Facebook already logged in");
				return;
			}

			// Ignores repeated presses while a login is running, so no second dialog or listener
			// is added.
			if(FBService.IsLogginProcess)
			{
				Debug.LogWarning("Facebook already loggin process");
				return;
			}
			
			if(!FBService.IsLoggedIn())
			{
				PSManager.I.ShowScreen(PSScreenType.SimpleWaitDialogScreen);
				// Registered once, before Login is called, so a finish raised during the call
				// still reaches it. The wait dialog is hidden on both outcomes.
				PlayFabService.FinishLoadingSignal.AddOnce((bool success)=> {
					if(success)
					{
						PSManager.I.HideScreen();
						OnButtonPlay();					
					}
					else
					{
						PSManager.I.HideScreen();
					}
				});
				FBService.Login();
			}
		}
		
		void OnQuit()
        {
			Application.Quit();
		}
	}
}
