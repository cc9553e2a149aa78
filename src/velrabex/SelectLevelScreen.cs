/*
 * Runs the level picker. Awake wires buttons, loads one boss view per ten levels and hides the
 * light. Start builds one scroll item per configured level, scrolls to the current level, fades
 * the light in and starts a one-second repeater that redraws the lives and booster counts.
 * Selecting an item sets a new background target that Update blends toward, shows that level's
 * boss and shows Play only for unlocked levels. Play starts the level after a short delay, or
 * opens the recharge screen when no lives remain; Invite logs in to Facebook first when needed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.mediation.impl;
using dorridor;

namespace velrabex
{
	public class SelectLevelScreen : View
	{
		[SerializeField]
		private SelectedScrollView2 _scrollView;
		
		[SerializeField]
		private ButtonView _buttonPlay;

		[SerializeField]
		private Image _back;
		
		[SerializeField]
		private PSScreen _screen;

		[SerializeField]
		private ButtonView _buttonShop;

		[SerializeField]
		private ButtonView _buttonInvite;

		[SerializeField]
		private Text _textInvite;
		
		[SerializeField]
		private ButtonView _buttonBack;
		
		[SerializeField]
		private Text _cubesValue;

		[SerializeField]
		private Text _boostersValue;

		[SerializeField]
		private Light _light;
		
		[SerializeField]
		private Transform _bossContainer;

		
		/// <summary>
		/// Set in Start and cleared in OnDestroy, so other code can reach the running screen, for
		/// example to call initLevels; it is null while no screen is running.
		/// </summary>
		public static SelectLevelScreen instance;

		[Inject]
		public StartLevelSignal StartLevelSignal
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

		private InvokeRepiter _repiter = new InvokeRepiter();

		/// <summary>
		/// Set once Play starts a level, so further taps are ignored while the delayed start and
		/// the screen hide run.
		/// </summary>
		private bool _isPlayingLevel;
		
		private List<SelectedScrollItemView2> _items = new List<SelectedScrollItemView2>();

		private SelectedScrollItemView2 _loadItem;
		
		/// <summary>
		/// Colours Update moves toward; ChangeBack sets them from the selected level's skin.
		/// </summary>
		private Color _targetGradient1;
		private Color _targetGradient2;
		
		/// <summary>
		/// Colours last written to the background material; they start as the default transparent
		/// black and follow the targets each frame.
		/// </summary>
		private Color _currentGradient1;
		private Color _currentGradient2;

		/// <summary>
		/// Id tag shared by the light fade-in and fade-out tweens.
		/// </summary>
		private object ANIMATION_KEY = UniqueAnimationId.Get();

		private Skin _skin;


		[Inject]
		public GameController GameController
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

		[Inject]
		public PlayFabService PlayFabService
		{
			get;
			private set;
		}

		[Inject(GameElement.GAME_VIEW)]
		public GameView GameView
		{
			get;
			private set;
		}

		private GameObject[] _bossesView;

		/// <summary>
		/// -1 matches no boss index, so the first SelectBoss call always applies.
		/// </summary>
		private int _lastBossNumber = -1;

		protected override void Awake()
		{
			base.Awake();
			
			_buttonPlay.releaseSignal.AddListener(OnButtonPlay);
			_buttonShop.releaseSignal.AddListener(OnButtonShop);
			_buttonBack.releaseSignal.AddListener(OnButtonBack);
			_buttonInvite.releaseSignal.AddListener(OnButtonInvite);
			_screen.EventHideStart += OnHideStart;

			// One boss per ten levels, counted from the level count plus one: 100 levels give 101
			// / 10 = 10 boss views, loaded as B1 to B10.
			int bossCount = (LevelsConfig.GetLevelsCount() + 1) / 10;
			_bossesView = new GameObject[bossCount];

			for(int i=0; i<bossCount; i++)
			{
				GameObject bossView = LoadBoss(i + 1);
				_bossesView[i] = bossView;
			}

			_light.gameObject.SetActive(false);
		}

		private void OnHideStart()
		{
			_back.gameObject.SetActive(false);
			_light.DOIntensity(0, 0.5f).SetId(ANIMATION_KEY);
		}

		protected override void Start()
		{
			instance = this;
			_cubesValue.font = NoodleUnityFonts.getUnityFont("", false);
			_boostersValue.font = NoodleUnityFonts.getUnityFont("", false);

			NoodleBackHandler.backHandlerInstance.setupBackAction(OnButtonBack, this.gameObject);
		
			base.Start();
			
			_repiter.Start(OnTick, 1f);
			
			this.GameController.UpdateLives();
			
			this.KeyEscapeSignal.AddListener(OnButtonBack);
			
			// Each level gets its own copy of the LevelScrollItem prefab, initialised with its
			// level number (index plus one) and parented into the scroll container.
			_loadItem = Resources.Load<SelectedScrollItemView2>("LevelScrollItem");
			
			for(int i = 0; i < LevelsConfig.GetLevelsCount(); i++)
			{
				var item = Instantiate(_loadItem);
				
				_items.Add(item);
				
				LevelItemState state = item.GetComponent<LevelItemState>();
				LevelFBState fbState = item.GetComponent<LevelFBState>();

				int levelNumber = i + 1;
				state.Init(levelNumber, false, false);
				fbState.Init(levelNumber, this.PlayFabService);
				item.transform.SetParent( _scrollView.Container );
	
				// The scroll view calls back with a selection flag; the item's state is updated,
				// and the item reports Select when chosen and Lock otherwise.
				item.Init(i, _scrollView, select => 
				          {
					state.Select(select);
					
					if(select) return SelectedScrollItemView2.ItemState.Select;
					return SelectedScrollItemView2.ItemState.Lock;
					
				});
			}
			_scrollView.SelectSignal.AddListener(OnSelectItem);
			// Scroll indices are zero-based, so level n sits at index n - 1.
			_scrollView.Init(MainModel.I.CurrentLevel - 1);
			OnTick();

			// Light Effects
			_light.intensity = 0;
			// The light starts at zero intensity and fades to 1 over 0.5 s; OnHideStart fades it
			// back to 0.
			_light.gameObject.SetActive(true);
			_light.DOIntensity(1, 0.5f).SetId(ANIMATION_KEY);

			SelectBoss(MainModel.I.CurrentLevel);

			UpdateFacebookText();

			SoundManager.Play(Music.Start, 0.5f, 0.5f);
		}

		public void initLevels()
		{
			Debug.Log("MainModel.I.UnlockedLevels: " + MainModel.I.UnlockedLevels);
			Debug.Log("MainModel.I.CurrentLevel: " + MainModel.I.CurrentLevel);

			// Items for levels 1 to UnlockedLevels - 1 lose their lock and show number and medals:
			// with UnlockedLevels 12 that is items 0 to 10, and level 10 also gets its cage.
			for(int i = 0; i < MainModel.I.UnlockedLevels -1; i++)
			{
				var item = _items[i];
				LevelItemState state = item.GetComponent<LevelItemState>();
				state._lockTransform.gameObject.SetActive(false);
				state._levelNumber.gameObject.SetActive(true);
				state._levelNumber.enabled = true;
				state.UpdateMedals(i + 1);
				if((i + 1) % 10 == 0 && i+1 != MainModel.I.UnlockedLevels)
				{
					state.LoadCage(true);
				}
			}
			// The highest unlocked level is unlocked the same way but without medals or cage, and
			// only while UnlockedLevels is below 101.
			if(MainModel.I.UnlockedLevels < 101){
				Debug.Log("Show MainModel.I.UnlockedLevels");
				var item = _items[MainModel.I.UnlockedLevels -1];
				LevelItemState state = item.GetComponent<LevelItemState>();
				state._lockTransform.gameObject.SetActive(false);
				state._levelNumber.gameObject.SetActive(true);
				state._levelNumber.enabled = true;
			}
		}
		
		private void OnTick()
		{
			// Unlimited lives replace the count with a localized label; otherwise the lives number
			// is shown with rich-text sizes.
			bool isUnlimited = MainModel.I.IsUnlimited;
			
			if(isUnlimited)
			{
				this._cubesValue.text = Localizator.Instance.Get( "%txt_unlimided lives" ); 
			}
			else
			{
				int lives = MainModel.I.Lives;
				this._cubesValue.text = string.Format( "<size=20>{0}</size> {1}<size=25>X</size>", Localizator.Instance.Get( "%txt_lives" ), lives);
			}
			
			// Only BR1 boosters are counted.
			int boosters = MainModel.I.GetBoosterCount(ElementType.BR1);
			
			this._boostersValue.text = string.Format( "<size=20>{0}</size> {1}<size=25>X</size>", Localizator.Instance.Get( "%txt_boosters" ), boosters);
		}
		
		private void ChangeBack(int level)
		{
			// Ten levels share one skin: levels 1 to 10 use skin 0, level 11 uses skin 1.
			int skinNumber = (level - 1) / 10;
			_skin = GameView.Skins.skins [skinNumber];
			
			_targetGradient1 = _skin.backGradient1;
			_targetGradient2 = _skin.backGradient2;
		}
		
		private void Update()
		{
			// Nothing is blended until a level has been selected and a skin set.
			if(_skin == null) return;
			
			// Both colours move 5 × deltaTime of the way to their targets each frame, so the blend
			// eases out; only the first colour's gap is tested.
			if(_targetGradient1 != _currentGradient1)
			{
				_currentGradient1 = Color.Lerp(_currentGradient1, _targetGradient1, Time.deltaTime * 5);
				_currentGradient2 = Color.Lerp(_currentGradient2, _targetGradient2, Time.deltaTime * 5);
				
				// The shader's top colour takes the second gradient colour and the bottom colour
				// takes the first.
				_back.material.SetColor("_TopColor", _currentGradient2);
				_back.material.SetColor("_BottomColor", _currentGradient1);
			}
		}

		protected override void OnDestroy()
		{
			instance = null;
			_repiter.Stop();
			
			_screen.EventHideStart -= OnHideStart;

			_scrollView.SelectSignal.RemoveListener(OnSelectItem);
			
			_buttonPlay.releaseSignal.RemoveListener(OnButtonPlay);
			_buttonShop.releaseSignal.RemoveListener(OnButtonShop);
			_buttonBack.releaseSignal.RemoveListener(OnButtonBack);
			_buttonInvite.releaseSignal.RemoveListener(OnButtonInvite);

			this.KeyEscapeSignal.RemoveListener(OnButtonBack);
			
			base.OnDestroy();


			_items.Clear();
			_items = null;
		}


		private void OnButtonPlay()
		{
			// Ignores taps with no selected item, or after a level has already been started.
			if (!_scrollView.SelectedItem || _isPlayingLevel ) return;
			
			NoodleBackHandler.backHandlerInstance.backEnabled = false;

			var state = _scrollView.SelectedItem.GetComponent<LevelItemState>();

			if(state.LevelNumber > MainModel.I.UnlockedLevels)
			{
				return;
			}

			// With no lives and no unlimited mode, the recharge screen opens instead of the level.
			if(MainModel.I.Lives == 0 && !MainModel.I.IsUnlimited)
			{
				PSManager.I.ShowScreen( PSUI.PSScreenType.RechargeScreen );
				return;
			}

			NoodleBackHandler.backHandlerInstance.PopStack();
			PSManager.I.HideScreen();
			
			// The level starts 0.15 s later through CoroutineExecuter, after this screen has been
			// asked to hide; the lambda captures the state, so the level number is read when it
			// runs.
			CoroutineExecuter.Execute(() => 
			                          {
				StartLevelSignal.Dispatch( state.LevelNumber );
			}, 
				0.15f
			);
			
			_isPlayingLevel = true;
		}
		
		private void OnButtonShop()
		{
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			PSManager.I.ShowScreen( PSUI.PSScreenType.ShopScreen );
		}

		private void OnButtonInvite()
		{
			if(this.FBService.IsLoggedIn())
			{
				this.FBService.AppInvite();
			}
			else
			{
				// When not logged in, a wait dialog covers the screen, and the code waits for
				// PlayFab's FinishLoadingSignal, not the Facebook login result, before continuing.
				PSManager.I.ShowScreen(PSUI.PSScreenType.SimpleWaitDialogScreen);
				this.PlayFabService.FinishLoadingSignal.AddOnce( OnLoggedinToFacebook );
				this.FBService.Login();
				
				NoodleBackHandler.backHandlerInstance.backEnabled = false;
			}
		}

		private void OnLoggedinToFacebook(bool success)
		{
			// Re-runs Init on each item's Facebook state with its level number, then sends an
			// invite only if a session now exists.
			for(int i = 0; i < _items.Count; i++)
			{
				var item = _items[i];
				int levelNumber = i + 1;
				LevelFBState fbState = item.GetComponent<LevelFBState>();

				fbState.Init(levelNumber, this.PlayFabService);
			}

			if(this.FBService.IsLoggedIn())
			{
				this.FBService.AppInvite();
			}

			// Closes the wait dialog and restores the back handling that OnButtonInvite turned
			// off.
			Debug.Log("Hide wait screen");
			UpdateFacebookText();
			PSManager.I.HideScreen();
			NoodleBackHandler.backHandlerInstance.backEnabled = true;
		}

		private void UpdateFacebookText()
		{
			if(this.FBService.IsLoggedIn())
			{
				this._textInvite.text = Localizator.Instance.Get("%txt_invite_frd");
			}
			else
			{
				this._textInvite.text = Localizator.Instance.Get("%txt_fun_with_frd");
			}
		}

		private GameObject LoadBoss(int number)
		{
			// Boss prefabs are loaded from Resources by the name B<number>, so number 3 loads B3.
			string bossName = "B" + number;
			
			var prefab = Resources.Load<BossView>( bossName );
			
			BossView view = Instantiate(prefab, _bossContainer, false);
			
			view.SpawnOnScreen();
			
			// Moves the whole boss hierarchy to the UI layer.
			view.gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI"));
			
			view.transform.SetParent(_bossContainer, false);

			return view.gameObject;
		}
		
		private void SelectBoss(int level)
		{
			// Uses the same grouping as skins: level 25 gives (25 - 1) / 10 = 2, the third boss
			// view; an index past the array leaves every boss hidden.
			int bossNumber = (level - 1) / 10;
			
			if(_lastBossNumber == bossNumber) return;
			
			for(int i = 0; i < _bossesView.Length; i++)
			{
				if(bossNumber == i)
				{
					_bossesView[i].SetActive(true);
				}
				else
				{
					_bossesView[i].SetActive(false);
				}
			}
			
			_lastBossNumber = bossNumber;
		}
		
		private void OnButtonBack()
		{	
			NoodleBackHandler.backHandlerInstance.PopStack();
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			
			PSManager.I.ShowScreen(PSUI.PSScreenType.HomeScreen);
		}
		
		private void OnSelectItem(SelectedScrollItemView2 item)
		{
			int number = item.GetComponent<LevelItemState>().LevelNumber;

			ChangeBack(number);
			SelectBoss(number);

			// Play is shown only for levels at or below the unlocked count: with 12 unlocked,
			// selecting level 13 hides it.
			if(MainModel.I.UnlockedLevels < number){
				_buttonPlay.gameObject.SetActive(false);
			}else{
				_buttonPlay.gameObject.SetActive(true);
			}

			SoundManager.Play(FX.Menu, false);
		}
	}
}
