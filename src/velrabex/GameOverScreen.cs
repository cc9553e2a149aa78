/*
 * Shows the result of a finished level. Awake wires the buttons, records each medal's layout
 * position and hides the medals. Start compares this run's time with the stored best time and
 * saves it if it is a new record, then fills in the medal time labels. It then animates the medals
 * this time earns and adds score for medals not earned before. ShowMedals and CalculateScore both
 * work from two medal counts taken from MainModel.I: one for the old best time and one for this
 * run's time. Every tween is tagged with ANIMATION_KEY so OnDestroy can kill them all, along with
 * the one-second repeater and the listeners.
 */
namespace velrabex
{
	using strange.extensions.mediation.impl;
	using UnityEngine.UI;
	using UnityEngine;
	using DG.Tweening;
	using dorridor;
	using System.Collections.Generic;
	using System.Linq;
	using PSUI;
	
	public class GameOverScreen : View
	{
		[Inject]
		public ShareService ShareService { get; private set; }
		
		[Inject]
		public StartLevelSignal StartLevelSignal { get; private set; }
		
		[Inject]
		public LevelController LevelController { get; private set; }
		
		[Inject]
		public KeyEscapeSignal KeyEscapeSignal { get; private set; }
		
		[Inject]
		public SocialService SocialService { get; private set; }
		
		[Inject]
		public RateUsService RateUsService { get; private set; }
		
		[Inject]
		public FBService FBService { get; private set; }
		
		[SerializeField]
		ButtonView _buttonAgain;
		[SerializeField]
		ButtonView _buttonNext;
		[SerializeField]
		ButtonView _buttonMenu;
		[SerializeField]
		ButtonView _buttonShare;
		[SerializeField]
		ButtonView _buttonRecords;
		[SerializeField]
		Text _textLevelNumber;
		[SerializeField]
		Text _timeValue;
		[SerializeField]
		Text _timeText;
		[SerializeField]
		CanvasGroup _scoreObject;
		[SerializeField]
		Text _scoreValue;
        [SerializeField]
        ButtonView _buttonShop;



        [SerializeField]
		List<CanvasGroup> _medalsList;
		[SerializeField]
		List<Text> _medalsTimes;
        [SerializeField]
		List<ParticleSystem> _medalsParticles;
        [SerializeField]
		StartButtonHello _recordAnimation;
        [SerializeField]
        ParticleSystem _particleShow;



        /// <summary>
        /// Best time stored before this run. It is read before SetLevelBestTime overwrites it, so
        /// countLast reflects the previous record and not this run.
        /// </summary>
        float _lastBestTime;

		/// <summary>
		/// Localized unit labels passed to ToTimeString. They are filled in Awake, which Unity runs
		/// before Start formats any times.
		/// </summary>
		string _d;
		string _h;
		string _m;
		string _s;
		
		/// <summary>
		/// Calls OnTick every second from the end of Start until OnDestroy stops it.
		/// </summary>
		InvokeRepiter _repiter = new InvokeRepiter();
		
		protected override void Awake()
        {
			base.Awake();
			_buttonAgain.releaseSignal.AddListener(OnButtonAgain);
            _buttonNext.releaseSignal.AddListener(OnButtonNext);
			_buttonMenu.releaseSignal.AddListener(OnButtonMenu);
			_buttonShare.releaseSignal.AddListener(OnButtonShare);
			_buttonRecords.releaseSignal.AddListener(OnButtonLeaderboard);

            _buttonShop.releaseSignal.AddListener(OnButtonShop);
            
            // Must run before ShowMedals: it fills _medalsPositions, and ShowMedals jumps medal i
            // back to _medalsPositions[i] from the spot it is moved to here.
            PrepareMedals();
			
			_d = Localizator.Instance.Get("%d");
			_h = Localizator.Instance.Get("%h");
			_m = Localizator.Instance.Get("%m");
			_s = Localizator.Instance.Get("%s");

		}
		
		protected override void Start()
        {
            base.Start();

			// Back goes to the level list. Each exit button pops this entry before leaving, and
			// Escape is routed to the same handler.
			NoodleBackHandler.backHandlerInstance.PushToBackStack(OnButtonMenu);
			NoodleBackHandler.backHandlerInstance.enableAfterShow(gameObject);
			_timeText.font = NoodleUnityFonts.getUnityFont("", false);
			_timeValue.font = NoodleUnityFonts.getUnityFont("", false);
			_textLevelNumber.font = NoodleUnityFonts.getUnityFont("", false);
			
			KeyEscapeSignal.AddListener(OnButtonMenu);
			
			_textLevelNumber.text = LevelController.LevelDesc.LevelNumber.ToString();

			_lastBestTime = MainModel.I.GetLevelBestTime(LevelController.LevelDesc.LevelNumber);

			// A lower time is better, so only a strictly smaller time is a record. An equal time
			// shows the plain "your time" label and is not stored.
			if(LevelController.Time < _lastBestTime)
			{
				_timeText.text = Localizator.Instance.Get("%txt_new_record");
				_recordAnimation.Play();
				MainModel.I.SetLevelBestTime(LevelController.LevelDesc.LevelNumber, LevelController.Time);
			}
			else
			{
				_timeText.text = Localizator.Instance.Get("%txt_your_time");
			}

			// Example: the old best earned 1 medal and this run earns 3. ShowMedals then animates
			// all 3, and CalculateScore pays for medal indices 1 and 2.
			int countLast = MainModel.I.GetMedalCount(_lastBestTime, LevelController.LevelDesc.Time);
			int countNew = MainModel.I.GetMedalCount(LevelController.Time, LevelController.LevelDesc.Time);

			for(int i = 0; i < _medalsTimes.Count; i++)
			{
				_medalsTimes[i].font = NoodleUnityFonts.getUnityFont("", false);
				// The loop index is zero-based and medals are numbered from 1, so label i shows
				// the threshold of medal i + 1 for this level's time.
				_medalsTimes[i].text = MainModel.I.GetMedalTime(i + 1, LevelController.LevelDesc.Time).ToTimeString(_d, _h, _m, _s, 20);
			}
			
			_timeValue.text = LevelController.Time.ToTimeString(_d, _h, _m, _s, 30);
			// Shows the score before CalculateScore adds to it, so the score tween counts up from
			// this value.
			_scoreValue.text = MainModel.I.Score.ToString();

			ShowMedals(countLast, countNew);
			CheckAchievement();
			CalculateScore(countLast, countNew);
			
			// Runs after CalculateScore, so the reported score already includes the points for new
			// medals.
			SocialService.ReportScore(MainModel.I.Score);
			
			// The firework sound and particles start 0.15 s after the win sound below.
			CoroutineExecuter.Execute(()=>{
				SoundManager.Play(FX.Firework, false);
				_particleShow.Play();

			}, 0.15f);

			SoundManager.Play(FX.Win, false);

			_repiter.Start(OnTick, 1f);
			NoodleAdHandler.showInterstitial();
		}
		
		/// <summary>
		/// Called every second by _repiter while the screen exists.
		/// </summary>
		void OnTick()
		{
			SocialService.UpdateAuthCancelled();
		}
		
		/// <summary>
		/// Killing ANIMATION_KEY stops the pending medal jumps, whose completion callbacks would
		/// otherwise play particles and sounds. It also stops the score counter, which writes to
		/// _scoreValue.
		/// </summary>
		protected override void OnDestroy()
        {
	        _repiter.Stop();
	        DOTween.Kill(ANIMATION_KEY);
            KeyEscapeSignal.RemoveListener(OnButtonMenu);
            _buttonAgain.releaseSignal.RemoveListener(OnButtonAgain);
            _buttonNext.releaseSignal.RemoveListener(OnButtonNext);
            _buttonMenu.releaseSignal.RemoveListener(OnButtonMenu);
            _buttonShare.releaseSignal.RemoveListener(OnButtonShare);
            _buttonRecords.releaseSignal.RemoveListener(OnButtonLeaderboard);
            _buttonShop.releaseSignal.RemoveListener(OnButtonShop);
            base.OnDestroy();
        }
				
        /// <summary>
        /// Hides this screen, then waits 1 s before restarting the same level number.
        /// </summary>
        void OnButtonAgain()
        {
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;

            PSManager.I.HideScreen();

			CoroutineExecuter.Execute(()=>{
				StartLevelSignal.Dispatch(LevelController.LevelDesc.LevelNumber);
			}, 1f);
        }

		void OnButtonNext()
        {
            NoodleBackHandler.backHandlerInstance.PopStack();
            NoodleBackHandler.backHandlerInstance.backEnabled = false;

            // When this level's number equals the level count, opens the plain level list.
            // Otherwise opens AutoSelectLevelScreen.
            if (LevelController.LevelDesc.LevelNumber == LevelsConfig.GetLevelsCount())
            {
                PSManager.I.ShowScreen(PSUI.PSScreenType.SelectLevelScreen);
            }
            else
            {
                PSManager.I.ShowScreen(PSUI.PSScreenType.AutoSelectLevelScreen);
            }
        }

		/// <summary>
		/// Reached from the menu button, from the back stack entry pushed in Start and from Escape.
		/// </summary>
		void OnButtonMenu()
        {
			 NoodleBackHandler.backHandlerInstance.PopStack();
        	 NoodleBackHandler.backHandlerInstance.backEnabled = false;

			PSManager.I.ShowScreen(PSUI.PSScreenType.SelectLevelScreen);
        }
		
		void OnButtonShare()
		{
			ShareService.Share();
		}
		
		void OnButtonLeaderboard()
		{
			SocialService.ShowLeaderboard(false);
		}
		
		void OnButtonShop()
		{
			PSManager.I.ShowScreen(PSUI.PSScreenType.ShopScreen);
        }

        /// <summary>
        /// Positions are added in _medalsList order, so index i in _medalsPositions belongs to
        /// _medalsList[i]. Each medal is then parked inactive and transparent at (-500, 0).
        /// </summary>
        void PrepareMedals()
		{
			for(int i = 0; i < _medalsList.Count; i++)
			{
				CanvasGroup medal = _medalsList[i];
				_medalsPositions.Add(medal.transform.localPosition);
				
				medal.gameObject.SetActive(false);
				medal.transform.localPosition = new Vector2(-500, 0);
				medal.alpha = 0f;
			}
		}
		
		/// <summary>
		/// The thresholds add up: 25 gold medals reports the 5, 10 and 20 achievements every time
		/// this screen opens. Finishing level 41 or 61 also reports its own achievement.
		/// </summary>
		void CheckAchievement()
		{
			int goldMedalsCount = MainModel.I.GetGoldMedalsCount();
			
			if(goldMedalsCount >= 5)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_5_GOLD_MEDALS);
			}
			if(goldMedalsCount >= 10)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_10_GOLD_MEDALS);
			}
			if(goldMedalsCount >= 20)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_20_GOLD_MEDALS);
			}
			if(goldMedalsCount >= 40)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_40_GOLD_MEDALS);
			}
			if(goldMedalsCount >= 60)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_60_GOLD_MEDALS);
			}
			if(goldMedalsCount >= 100)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_COLLECT_100_GOLD_MEDALS);
			}
			
			if(LevelController.LevelDesc.LevelNumber == 41)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_USE_COPYBOX_FIRST_TIME);
			}
			
			if(LevelController.LevelDesc.LevelNumber == 61)
			{
				SocialService.ReportProgress(SocialService.IdKey.ACHIEVEMENT_USE_PORTALBOX_FIRST_TIME);
			}
			
		}
		
		/// <summary>
		/// Shared tween id, so OnDestroy can stop every medal and score tween with one Kill.
		/// </summary>
		object ANIMATION_KEY = UniqueAnimationId.Get();
		List<Vector2> _medalsPositions = new List<Vector2>();
		
		int _medalsCount = 2;
		
		/// <summary>
		/// Every medal this run earns is animated, not only the new ones. countNew must not be
		/// larger than _medalsList, _medalsPositions or _medalsParticles. Medal i fades in and
		/// jumps home after a delay of i * 0.5 + 1 s, so the third medal starts at 2 s.
		/// </summary>
		void ShowMedals(int countLast, int countNew)
		{
			if(countNew == 0)
			{
				return;
			}
			
			for(int i = 0; i < countNew; i++)
			{
				CanvasGroup medal = _medalsList[i];
				medal.gameObject.SetActive(true);
				Vector2 position = _medalsPositions[i];

				medal.DOFade(1, 1f)
						.SetId(ANIMATION_KEY)
						.SetEase(Ease.InExpo)
						.SetDelay(i * 0.5f + 1f);

                // A per-iteration copy, so each completion callback sees its own index and not the
                // loop variable's final value.
                int ind = i;
                
                medal.transform.DOLocalJump(position, 50, 1, 1f)
					.SetId(ANIMATION_KEY)
					.SetEase(Ease.InExpo)
					.SetDelay(i * 0.5f + 1f)
					.OnComplete(()=>{
                        if (ind == 0)
                        {
                            SoundManager.Play(FX.Star1, false);
                        }
                        if (ind == 1)
                        {
                            SoundManager.Play(FX.Star2, false);
                        }
                        if (ind == 2)
                        {
                            Debug.Log("TryShowFacebook 0");
                            SoundManager.Play(FX.Star3, false);
                        }

                        // Only the last medal's completion gives a prompt, and only when the old
                        // best had no medals. On a level listed in FACEBOOK_POPUP_LEVELS it tries
                        // the Facebook dialog. Otherwise it asks for a review when exactly 20
                        // levels are unlocked. Above 20 it asks only if the third medal (ind 2) is
                        // the last one.
                        if (ind == countNew - 1)
                        {
                            int levelNumber = LevelController.LevelDesc.LevelNumber;
                            
                            if (countLast == 0)
                            {
                                if (MainConfig.FACEBOOK_POPUP_LEVELS.Contains(levelNumber))
                                {
                                    TryShowFacebook();
                                }
                                else
                                {
                                    if (MainModel.I.UnlockedLevels == 20)
                                    {
                                        RateUsService.AskForReview();
                                    }
                                    else if (MainModel.I.UnlockedLevels > 20)
                                    {
                                        if(ind == 2)
                                        {
                                            RateUsService.AskForReview();
                                        }
                                    }
                                }
                            }
                        }

                        // Runs for every medal, whatever the prompt checks above decided.
                        _medalsParticles[ind].Play();
                        SoundManager.Play(FX.Firework, false);
					});
			}
        }
		
		
		/// <summary>
		/// Opens the Facebook dialog only when the player is not logged in.
		/// </summary>
		void TryShowFacebook()
		{
			if(!FBService.IsLoggedIn())
			{			
				PSManager.I.ShowScreen(PSUI.PSScreenType.FacebookDialogScreen);
			}
		}
		
		/// <summary>
		/// Medal indices countLast through countNew - 1 pay 5, 10 and 20. Example: countLast 0 and
		/// countNew 2 give 5 + 10 = 15. If countNew is not above countLast, nothing is added and no
		/// tween runs.
		/// </summary>
		private void CalculateScore(int countLast, int countNew)
		{
            int startScore = MainModel.I.Score;
            int additionalScore = 0;

            for (int i = countLast; i < countNew; i++)
            {
                if(i == 0)
                {
                    additionalScore += 5;
                }
                else if(i == 1)
                {
                    additionalScore += 10;
                }
                else if(i == 2)
                {
                    additionalScore += 20;
                }
            }

            int newScore = startScore + additionalScore;
            // The model is updated at once. The tween below only animates the label.
            MainModel.I.Score = newScore;

            if (additionalScore > 0)
            {
	            // Counts the label from the old score to the new one over 3 s after a 1 s delay.
	            // Casting the float truncates it, so the label steps through whole numbers.
	            DOTween.To(
		            new DOSetter<float>((s) =>
		            {
			            _scoreValue.text = ((int)s).ToString();
		            }),
		            startScore,
		            newScore,
		            3f)
		            .SetDelay(1f)
		            .SetId(ANIMATION_KEY)
		            .SetEase(Ease.Linear);
            }
        }
	}
}
