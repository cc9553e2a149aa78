/*
 * Base for board enemies. The public Spawn places the enemy, adds it to the level's Elements, and
 * after rising into view subscribes OnRepite to EnemyStepSignal. Each signal either kills a stale
 * step's enemy, consumes one WaitRepite, or runs the virtual MoveRepite. Cell position and motion
 * live in a MoveBox built in Awake, and tweens share ANIMATION_KEY so Crash, Die and OnPause can
 * kill or pause them together. Die and Crash unsubscribe, leave Elements, block crashes, dispatch
 * DieEnemySignal and may flag the SpawnDesc for respawn.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using dorridor;
using DG.Tweening;

namespace velrabex
{
	public class EnemyView : View, IGameElement
	{
		/// <summary>
		/// Enemies with the same group never crash each other; it is compared with object == in
		/// OnTriggerEnter.
		/// </summary>
		object _spawnGroup;

		public object SpawnGroup {
			get {
				return _spawnGroup;
			}
		}

		[Inject]
		public DieEnemySignal DieEnemySignal { get; private set; }

		[Inject (GameElement.GAME_VIEW)]
		public GameView GameView { get; private set; }

		[Inject]
		public MainConfig MainConfig { get; private set; }

		/// <summary>
		/// True while spawning off board or with IsForceCrashBlocked until FastShow clears it, and
		/// set again by Die and Crash.
		/// </summary>
		bool _isCrashBlocked;

		public bool IsCrashBlocked {
			get {
				return _isCrashBlocked;
			}
		}

		bool _isCrashed;

		public bool IsCrashed {
			get {
				return _isCrashed;
			}
		}

		public SpawnDesc SpawnDesc { get; protected set; }

		public Side2D Direction { get; protected set; }

		public virtual bool IsTriggered {
			get {
				return true;
			}
		}

		public int WaitRepite { get; set; }

		public ElementType Type { get; protected set; }

		public MoveBox MoveBox { get; private set; }

		/// <summary>
		/// Setting this to true also kills the MoveBox's current motion.
		/// </summary>
		public bool IsLockMove {
			get {
				return _isLockMove;
			}
			set {
				_isLockMove = value;

				if (_isLockMove)
					MoveBox.Kill ();
			}
		}

		#region Mono

		[SerializeField]
		protected AnimationCurve _animationCurve;

		[SerializeField]
		protected ParticleSystem _particleCrash;

		[SerializeField]
		protected GameObject _view;

		/// <summary>
		/// The step this enemy was spawned for; OnRepite and SpawnAfterDie compare it with the
		/// controller's current step.
		/// </summary>
		protected StepDesc _step;

		protected override void Awake ()
		{
			base.Awake ();

			MoveBox = new MoveBox (transform);
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
		}

		protected override void Start ()
		{
			base.Start ();
			var collision = _particleCrash.collision;
			collision.SetPlane (0, GameView.CollisionPlane);
		}

		#endregion

		#region Logic

		/// <summary>
		/// An instance field, so the value is taken once per enemy at construction.
		/// </summary>
		protected object ANIMATION_KEY = UniqueAnimationId.Get ();
		protected int _moveCount;

		protected SpawnConfig _spawnConfig;
		/// <summary>
		/// Set while OnRepite is subscribed; ShowAnimation warns if it is already set when it would
		/// subscribe again.
		/// </summary>
		private bool _isRepiteAvailable;
		public Index2D GetPosition ()
		{
			return MoveBox.Pos;
		}

		/// <summary>
		/// An enemy contact crashes this one only if both are triggered, this one is not
		/// crash-blocked, the groups differ and the other has not finished crashing. TriggerEnter
		/// then runs for every tag, including after a crash.
		/// </summary>
		public void OnTriggerEnter (Collider other)
		{
			if (!_levelController.InGame)
				return;

			if (other.tag == "enemy") {
				var enemy = other.GetComponent<EnemyView> ();

				if (!enemy)
					return;

				if(!enemy.IsTriggered || !IsTriggered)
					return;

				if (IsCrashBlocked) {
					return;
				}

				if (enemy.SpawnGroup == SpawnGroup)
					return;

				if (enemy.IsCrashed)
					return;
					
				Crash ();
			}

			TriggerEnter (other);
		}

		protected virtual void TriggerEnter (Collider other)
		{
			
		}

		public void OnRepite ()
		{
			// With DieAfterCollect, the enemy dies on the first tick after the level has moved on
			// to another step.
			if (_step.DieAfterCollect && _levelController.CurrentStepDesc != null && _levelController.CurrentStepDesc != _step) {
				Die ();
				return;
			}

			if (WaitRepite > 0) {
				WaitRepite--;
				return;
			}

			MoveRepite ();
		}

		protected virtual void MoveRepite ()
		{
			Index2D pos = GetPosition ();
			// _moveCount > 0 spares a fresh spawn at the edge: one spawned at X = 3 heading Left
			// has _moveCount = 3 - 3 = 0, so its first tick moves it onto the board.
			if (_moveCount > 0 && IsOutofBoard (pos)) {
				Die ();
			} else {
				Move (Direction);
			}

			_moveCount++;
		}

		public static bool IsOutofBoard (Index2D pos)
		{
			// Only coordinates -2..2 on both axes count as on the board.
			return pos.X >= 3 || pos.Y >= 3 || pos.X <= -3 || pos.Y <= -3;
		}

		public float GetMoveTimeScale (Index2D pos)
		{			
			return MoveBox.GetTimeScale (pos);
		}

		public void TeleportTo (Index2D to)
		{			
			MoveBox.SetStartPosition (to);
		}

		public Transform GetTransform ()
		{
			return transform;
		}

		protected virtual void Move (Side2D side)
		{
			if (IsLockMove)
				return;

			if (SpawnDesc.IsStatic) {
				return;
			}


			MoveBox.Move (side, GetSpeed (), _animationCurve, 1, true);
		}

		#endregion

		protected LevelController _levelController;
		public bool _isLockMove;

		protected virtual void Spawn ()
		{
			Type = ElementType.E1;
		}


		protected virtual Vector3 CalculatePosition (SpawnConfig config)
		{			
			// The initializer overrides y with -1, so the enemy starts below the board at (X, -1,
			// Y).
			return new Vector3 (config.position.X, 0.5f, config.position.Y){ y = -1f };
		}


		public void Spawn (StepDesc step, SpawnConfig config, SpawnDesc spawnDesc, LevelController levelController)
		{
			_levelController = levelController;

			IsLockMove = false;

			_spawnGroup = config.spawnGroupId;

			// An enemy spawned off board cannot crash until FastShow clears this flag.
			_isCrashBlocked = IsOutofBoard(config.position) || spawnDesc.IsForceCrashBlocked;
			_isCrashed = false;

			SpawnDesc = spawnDesc;

			_step = step;

			_moveCount = 0;
			_spawnConfig = config;
			WaitRepite = 0;

			SpawnDesc.WaitBeforeSpawn = 0;
			SpawnDesc.IsSpawned = true;


			// Counts the cells from the edge behind the travel direction; for example, X = -3
			// heading Right gives 0, and X = 1 heading Right gives 4.
			if (config.direction == Side2D.Left) {
				_moveCount = 3 - config.position.X;
			} else if (config.direction == Side2D.Up) {
				_moveCount = config.position.Y + 3;
			} else if (config.direction == Side2D.Right) {
				_moveCount = config.position.X + 3;
			} else if (config.direction == Side2D.Bottom) {
				_moveCount = 3 - config.position.Y;
			}


			var startPos = CalculatePosition (config);

			if (spawnDesc.IsForceShow) {
				startPos.y = .5f;
			}

			transform.localPosition = startPos;
			transform.localScale = new Vector3 (spawnDesc.Scale, spawnDesc.Scale, spawnDesc.Scale);

			transform.eulerAngles = Vector3.zero;
			_particleCrash.transform.eulerAngles = new Vector3 (-90f, 0, 0);

			_view.SetActive (true);
			gameObject.SetActive (true);

			// Casting truncates, so x and z give the integer cell.
			MoveBox.SetStartPosition ((int)startPos.x, (int)startPos.z);

			levelController.Elements.Add (this);

			// Must be set before the subclass Spawn runs, because E3View copies Direction there.
			Direction = config.direction;
			Spawn ();

			if (spawnDesc.IsForceShow) {
				FastShow (spawnDesc);
			} else {			
				ShowAnimation (spawnDesc);
			}
		}

		protected virtual void FastShow (SpawnDesc spawnDesc)
		{
			// Only from here on does the enemy take step ticks and become crashable.
			_levelController.EnemyStepSignal.AddListener (OnRepite);
			_isRepiteAvailable = true;
			_isCrashBlocked = false;
		}

		protected virtual void ShowAnimation (SpawnDesc spawnDesc)
		{
			// Caps the rise at 1 s and pads the remainder as a wait; for example, MoveSpeed 1.5
			// gives a 1 s rise and then 0.5 s.
			float duration = _levelController.MoveSpeed;
			float delay = 0f;
			if(duration > 1f) {
				delay = duration - 1f;
				duration = 1f;
			}

			DOTween.Sequence ()
				.SetId (ANIMATION_KEY)
				.Append (transform.DOLocalMoveY (0.5f, duration).SetId (ANIMATION_KEY).SetEase (Ease.OutBack, 5f))
				.AppendInterval (delay)

				.AppendCallback (delegate {

					if(_isRepiteAvailable) {
						Debug.LogWarning("Wrong! Double action register");
					}
					FastShow (spawnDesc);
				});
		}

		public void Die (bool force = false)
		{
			// Unsubscribes and leaves Elements at once. Without force, crashes are blocked after
			// 0.1 s and the enemy sinks for 0.5 s before its tweens and MoveBox are killed and
			// DieEnemySignal fires. With force, all of that happens immediately and SpawnAfterDie
			// is skipped.
			_levelController.EnemyStepSignal.RemoveListener (OnRepite);
			_levelController.Elements.Remove (this);
			_isRepiteAvailable = false;

			if (!force) {
				DOTween.Sequence ()
					.SetId (ANIMATION_KEY)
					.AppendInterval (0.1f)
					.AppendCallback (delegate {
					
						_isCrashBlocked = true;
					});


				transform.DOLocalMoveY (-1f, 0.5f).SetId (ANIMATION_KEY).OnComplete (delegate {
					DOTween.Kill (ANIMATION_KEY, false);
					MoveBox.Kill ();
					DieEnemySignal.Dispatch (SpawnDesc.Type, gameObject);
				});
			} else {
				_isCrashBlocked = true;
				DOTween.Kill (ANIMATION_KEY, false);
				MoveBox.Kill ();
				DieEnemySignal.Dispatch (SpawnDesc.Type, gameObject);
			}

			if (!force) {
				SpawnAfterDie ();
			}
		}

		/// <summary>
		/// Hides the model and plays particles at once. IsCrashed becomes true after 0.1 s and
		/// DieEnemySignal fires after 1 s.
		/// </summary>
		public virtual void Crash ()
		{
			_isRepiteAvailable = false;

			_isCrashBlocked = true;
			_levelController.EnemyStepSignal.RemoveListener (OnRepite);

			DOTween.Kill (ANIMATION_KEY, false);

			_particleCrash.transform.eulerAngles = new Vector3 (270f, 0f, 0f);
			MoveBox.Kill ();
			_particleCrash.Play ();
			_levelController.Elements.Remove (this);
			SpawnAfterDie ();

			_view.SetActive (false);
			CoroutineExecuter.Execute (delegate {
				_isCrashed = true;
			}, 0.1f);

			CoroutineExecuter.Execute (delegate {
				DieEnemySignal.Dispatch (SpawnDesc.Type, gameObject);	
			}, 1f);

			SoundManager.Play (FX.CubeDie);
		}

		protected virtual void SpawnAfterDie ()
		{
			// Respawn only applies to Once spawns while in game and not IsBlockOnceRespawn.
			// DieAfterCollect steps also require that step to still be current.
			if (SpawnDesc.Once && _levelController.InGame && !SpawnDesc.IsBlockOnceRespawn) {
				if (_step.DieAfterCollect) {
					if (_levelController.CurrentStepDesc != null && _levelController.CurrentStepDesc == _step) {
						SetRespawn ();	
					}
				} else {
					SetRespawn ();	
				}
			}
		}

		protected virtual void SetRespawn ()
		{
			SpawnDesc.IsSpawned = false;
		}

		protected virtual float GetSpeed ()
		{
			return MainConfig.E1_MOVE_SPEAD * _levelController.LevelDesc.StepTime;
		}

		#region Step connecting

		public void OnPause (bool pause, bool isLockInput)
		{
			if (pause) {
				// Affects every tween under this enemy's ANIMATION_KEY, plus the MoveBox.
				DOTween.Pause (ANIMATION_KEY);
			} else {				
				DOTween.Play (ANIMATION_KEY);
			}

			MoveBox.Pause (pause);
		}

		#endregion
	}
}
