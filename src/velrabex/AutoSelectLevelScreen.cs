/*
 * Plays a short automatic step from the level just played to the next one, then starts the next
 * level. Start builds two scroll items, one for the current level and one for the next. It
 * schedules a scroll to the next item after _changeDelay. After _changeDelay plus timeDelay it
 * hides the screen, fades the light and dispatches StartLevelSignal. Each selection runs
 * OnSelectItem, which sets target background colours through ChangeBack, and Update eases the
 * background material toward them. _isUnlockNow decides whether unlock animations play and
 * lengthens both waits.
 */
namespace velrabex
{
	using DG.Tweening;
	using PSUI;
	using strange.extensions.mediation.impl;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class AutoSelectLevelScreen : View
	{
		[Inject]
		public StartLevelSignal StartLevelSignal { get; private set; }

		[Inject]
		public LevelController LevelController { get; private set; }

		[Inject(GameElement.GAME_VIEW)]
		public GameView GameView { get; private set; }

		[Inject]
		public PlayFabService PlayFabService { get; private set; }

		[SerializeField]
		private SelectedScrollView2 _scrollView;

		[SerializeField]
		private Light _light;

		[SerializeField]
		private Image _back;

		private SelectedScrollItemView2 _loadItem;

		private bool _isUnlockNow;

		private object ANIMATION_KEY = UniqueAnimationId.Get();

        float _changeDelay = 1f;

		protected override void Awake()
		{
			base.Awake();

			// Input stays locked, so only the scheduled SelectNext moves the list.
			_scrollView.IsLockInput = true;

			_light.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			_loadItem = Resources.Load<SelectedScrollItemView2>("LevelScrollItem");

			var items = new List<SelectedScrollItemView2>();
			var lastLevel = LevelController.LevelDesc.LevelNumber;

            bool isBoss = false;
			// The unlock path runs only when the level just shown is the highest completed level.
			if (LevelController.MaxCompletedLevel == lastLevel)
			{
			    // Every tenth level counts as a boss level: level 20 gives mod 0, which sets a
			    // 3-second delay and marks the first item as boss, while level 21 gives 1 and
			    // keeps the 1-second delay.
			    var mod = lastLevel%10;
			    if (mod == 0) {
                    _changeDelay = 3f;
                    isBoss = true;
			    }
				_isUnlockNow = true;
			}
			float timeDelay = 0.7f;
	        if (_isUnlockNow) {
	            timeDelay = 2f;
	        }

			// The loop runs exactly twice, so item 0 is the current level and item 1 is the next.
			for (var i = lastLevel; i <= lastLevel + 1; i++)
			{
				var item = Instantiate(_loadItem);
				items.Add(item);

				var state = item.GetComponent<LevelItemState>();
				if (i == lastLevel)
				{
					state.Init(i, isBoss, false);
					state.Animation.Play("unlock_medals");
				}
				else
				{
					state.Init(i, false, _isUnlockNow);
				}

				var fbState = item.GetComponent<LevelFBState>();
				fbState.Init(i, PlayFabService);

				item.transform.SetParent(_scrollView.Container);
				// The callback passes the selection flag to LevelItemState and reports Select or
				// Lock back to the scroll view.
				item.Init(i, _scrollView, select =>
					{
						state.Select(select);
						return select ? SelectedScrollItemView2.ItemState.Select : SelectedScrollItemView2.ItemState.Lock;
					});
			}

			_scrollView.Init(0);
			_scrollView.SelectSignal.AddListener(OnSelectItem);

            // Timings traced: a normal unlock selects at 1 s, hides at 3 s and starts the level at
            // 3.4 s; a boss unlock gives 3 s, 5 s and 5.4 s; without unlock it is 1 s, 1.7 s and
            // 2.1 s.
            CoroutineExecuter.Execute(() => _scrollView.SelectNext(), _changeDelay);

            CoroutineExecuter.Execute(() =>
                {
                    PSManager.I.HideScreen();

                    _light.DOIntensity(0f, 0.5f)
                                       .SetId(ANIMATION_KEY);

                    // The next level is dispatched 0.4 s after hiding, while the 0.5 s fade-out is
                    // still running.
                    CoroutineExecuter.Execute(() => StartLevelSignal.Dispatch(lastLevel + 1), 0.4f);
                }, _changeDelay + timeDelay);

            // The light starts at zero so the 0.3 s tween below fades it in from dark.
            _light.intensity = 0f;
			_light.gameObject.SetActive(true);

			_light.DOIntensity(1f, 0.3f)
							   .SetId(ANIMATION_KEY);

			SoundManager.Play(Music.Start);
		}

		void ChangeBack(int level)
		{
			// Levels map to skins in groups of ten, so levels 1–10 give index 0 and 11–20 give
			// index 1; the level must be at least 1 and the index must fit the skins array.
			int currentSkin = (level-1)/10;
			_skin = GameView.Skins.skins[currentSkin];
			_targetGradient1 = _skin.backGradient1;
			_targetGradient2 = _skin.backGradient2;
		}

        Color _targetGradient1;
		Color _targetGradient2;
		Color _currentGradient1;
		Color _currentGradient2;

		Skin _skin;

		private void Update()
		{
			// Nothing is drawn until the first selection has assigned a skin through ChangeBack.
			if (_skin == null)
			{
				return;
			}

			// Only the first gradient is compared, and both gradients move by the fraction
			// deltaTime×5 of the remaining gap each frame.
			if (_targetGradient1 != _currentGradient1)
			{
				_currentGradient1 = Color.Lerp(_currentGradient1, _targetGradient1, Time.deltaTime * 5f);
				_currentGradient2 = Color.Lerp(_currentGradient2, _targetGradient2, Time.deltaTime * 5f);

				// Gradient 2 feeds the top colour and gradient 1 the bottom colour.
				_back.material.SetColor("_TopColor", _currentGradient2);
				_back.material.SetColor("_BottomColor", _currentGradient1);
			}
		}


		protected override void OnDestroy()
		{
			_scrollView.SelectSignal.RemoveListener(OnSelectItem);

			base.OnDestroy();
		}

		private void OnSelectItem(SelectedScrollItemView2 item)
		{
			var itemState = item.GetComponent<LevelItemState>();
			var levelNumber = itemState.LevelNumber;

			ChangeBack(levelNumber);

			SoundManager.Play(FX.Menu, false);

			// On the unlock path every selected item replays its animation, and its particles
			// start 0.4 s later.
			if (_isUnlockNow)
			{
				itemState.Animation.Play();
				CoroutineExecuter.Execute(() => itemState.PlayUnlockParticle(), 0.4f);
			}
		}
	}
}
