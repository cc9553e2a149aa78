/*
 * Runs one player piece on a grid bounded to -2..2 on each axis: it turns input into MoveBox
 * moves, resolves trigger collisions with other elements, drives the BR1 booster visuals and plays
 * an end-of-level flight. Spawn registers the piece with a LevelController and plays the start
 * animation, and input stays blocked until that animation signals its end. Every death goes
 * through DestroyPLayer, which kills tweens, removes the piece from the controller and dispatches
 * PlayerDieSignal. LevelController must therefore be set by Spawn before any trigger or death.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using dorridor;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace velrabex
{
    public class PlayerView : View, IGameElement
    {
        [SerializeField]
        AnimationCurve _animationCurve;

        [SerializeField]
        float _moveSpead = 0.2f;

        [SerializeField]
        GameObject _view;

        [SerializeField]
        Transform _boosterViewContainer;

        [SerializeField]
        ParticleSystem _particleBlow;

        [SerializeField]
        StartBehaviour _startBehaviour;

        [SerializeField]
        Collider _collider;

        [SerializeField]
        Color _boosterFlashColor;

        Color _boosterStartColor;
        MoveBox _moveBox;
        MeshRenderer _playerMeshRenderer;

        /// <summary>
        /// Separate ids let the flash loop be killed without finishing the booster fades, and let
        /// DestroyPLayer stop the flight without touching booster tweens.
        /// </summary>
        object ANIMATION_KEY = UniqueAnimationId.Get();
        object ANIMATION_BOOSTER_KEY = UniqueAnimationId.Get();
        object ANIMATION_BOOSTER_FLASH = UniqueAnimationId.Get();
        List<IGameElement> _blockedMoveElements = new List<IGameElement>();
        /// <summary>
        /// Holds only the BR1 view loaded in Awake; every booster method looks up that key.
        /// </summary>
        Dictionary<ElementType, BoosterView> _boosters = new Dictionary<ElementType, BoosterView>();
        /// <summary>
        /// Set in Awake, Spawn and Reset, and cleared only when the start animation ends; it blocks
        /// moves and player-versus-player deaths.
        /// </summary>
        bool _isBlockInput;
        /// <summary>
        /// Kept apart from _isBlockInput so unpausing cannot clear a block set by spawning or
        /// dying.
        /// </summary>
        bool _isPauseLockInput;

        [Inject]
        public InputSignal InputSignal { get; private set; }

        [Inject]
        public StopLevelSignal StopLevelSignal { get; private set; }

        [Inject]
        public MainModel MainModel { get; private set; }

        [Inject]
        public BoosterUseSignal BoosterUseSignal { get; private set; }

        [Inject]
        public BoosterEndUseSignal BoosterEndUseSignal { get; private set; }

        [Inject]
        public CollectBoosterSignal CollectBoosterSignal { get; private set; }

        [Inject]
        public BlockMovePlayerSignal BlockMovePlayerSignal { get; private set; }

        [Inject]
        public PlayerDieSignal PlayerDieSignal { get; private set; }

        [Inject]
        public PlayerSpawnSignal PlayerSpawnSignal { get; private set; }

        public Side2D Direction { get; private set; }

        public ElementType Type { get { return ElementType.PLR; } }

        public bool IsLockMove { get; set; }

        public bool IsCrashBlocked { get; private set; }

        public bool IsCrashed { get; set; }

        public LevelController LevelController { get; private set; }

        public bool IsMoving { get { return _moveBox.IsMoving; } }

        protected override void Awake()
        {
            base.Awake();
            Direction = Side2D.None;
            BoosterView boosterView = LoadBooster();
            if (boosterView == null)
                Debug.LogWarning("Booster was not loaded");
            _boosters.Add(ElementType.BR1, boosterView);
            _playerMeshRenderer = _view.GetComponent<MeshRenderer>();
            _moveBox = new MoveBox(this.transform);
            _isBlockInput = true;

        }

        protected override void Start()
        {
            base.Start();

            InputSignal.AddListener(OnInput);
            StopLevelSignal.AddListener(OnStopLevel);
            // EndShowSignal from the start animation is what unblocks input.
            _startBehaviour.EndShowSignal.AddListener(OnEndStartAnimation);
        }

        protected override void OnDestroy()
        {
            InputSignal.RemoveListener(OnInput);
            StopLevelSignal.RemoveListener(OnStopLevel);
            _startBehaviour.EndShowSignal.RemoveListener(OnEndStartAnimation);
            base.OnDestroy();
        }

        public Transform GetTransform()
        {
            return this.transform;
        }

        public Index2D GetPosition()
        {
            return _moveBox.Pos;
        }

        /// <summary>
        /// Resets crash, lock and input flags, rotation and scale. The grid position goes to
        /// Index2D.Zero while the transform takes spawnDesc's X and Y as x and z at height 0.5.
        /// LevelController is assigned first because ResetBoosterView, the triggers and deaths all
        /// read it.
        /// </summary>
        public void Spawn(LevelController lc, PlayerSpawnDesc spawnDesc)
        {
            LevelController = lc;
            IsCrashed = false;
            IsLockMove = false;
            _isBlockInput = true;
            _isPauseLockInput = false;
            transform.eulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;

            _moveBox.SetStartPosition(Index2D.Zero);
            Vector3 startPos = new Vector3(spawnDesc.Position.X, 0.5f, spawnDesc.Position.Y);
            transform.localPosition = startPos;

            lc.Elements.Add(this);
            lc.AddPlayer(this);

            Show();
            // Runs after Show so the booster visuals match the controller's current booster from
            // spawn on.
            ResetBoosterView();

            SoundManager.Play(FX.Copy);
        }

        public void Die(bool force = false)
        {
            // A second hit on a crashed player does nothing; a forced death still removes it.
            if (IsCrashed && !force)
                return;
            // Marked crashed at once so triggers in the 0.1 s before removal cannot kill it again.
            IsCrashed = true;
            if (!force)
            {
                SoundManager.Play(FX.PlayerDie);
                ParticlePlaye();
                CoroutineExecuter.Execute(() =>
                {
                    DestroyPLayer();
                }, 0.1f);
            }else
            {
                // Forced deaths skip sound and particles and pass force on to RemovePlayer.
                DestroyPLayer(true);
            }
        }

        public void TeleportTo(Index2D to)
        {
            SoundManager.Play(FX.Portal);
            _moveBox.SetStartPosition(to);
        }

        void ParticlePlaye()
        {
            _particleBlow.transform.eulerAngles = new Vector3(-90, 0, 0);
            _particleBlow.Play();
        }

        void DestroyPLayer(bool force = false)
        {
            // Killing ANIMATION_KEY stops the end-of-level flight and its delayed removal, so that
            // removal cannot run a second time.
            DOTween.Kill(ANIMATION_KEY);
            Reset(force);
            PlayerDieSignal.Dispatch(this);
        }

        /// <summary>
        /// Blocks input and stops MoveBox, then takes the piece out of both controller lists; this
        /// needs the LevelController from Spawn.
        /// </summary>
        void Reset(bool force = false)
        {
            _isBlockInput = true;
            _moveBox.Kill();
            transform.eulerAngles = Vector3.zero;

            LevelController.Elements.Remove(this);
            LevelController.RemovePlayer(this, force);
        }

        public void ResetPosition()
        {
            _moveBox.SetStartPosition(Index2D.Zero);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "enemy")
            {
                EnemyView enemy = other.GetComponent<EnemyView>();
                if (enemy != null && enemy.IsCrashBlocked)
                    return;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            // Collisions count only while the controller reports the level in progress.
            if (!LevelController.InGame)
                return;
            
            // Touching another player kills this one only after its own start animation has ended
            // and only if the other has not crashed.
            if (other.tag == "player" && !_isBlockInput)
            {
                PlayerView player = other.GetComponent<PlayerView>();

                if (!player.IsCrashed)
                    Die();
            }

            if (other.tag == "sphere")
            {
                SphereView sphere = other.GetComponent<SphereView>();
                // IsCrashed stops one sphere from being collected twice before it returns to its
                // pool.
                if (!sphere.IsCrashed)
                {
                    sphere.Crash();
                    LevelController.OnCollectSphere(sphere, true);
                }

            }
            else if (other.tag == "enemy")
            {
                EnemyView enemy = other.GetComponent<EnemyView>();
                // Enemy outcomes, in order: crash-blocked enemies are ignored, E5 dispatches a
                // PlayerSpawnSignal with a default description and does no harm, and E9 is
                // ignored. An active BR1 booster crashes the enemy; otherwise player and enemy
                // both crash only if the level is not won and the enemy is triggered.
                if (enemy == null)
                    return;
                
                if (enemy != null && enemy.IsCrashBlocked)
                    return;

                if (enemy != null && enemy.SpawnDesc.Type == ElementType.E5)
                {
                    PlayerSpawnSignal.Dispatch(new PlayerSpawnDesc());
                    return;
                }

                if (enemy != null && enemy.SpawnDesc.Type == ElementType.E9)
                    return;
                
                if (LevelController.CurrentBooster == ElementType.BR1)
                {
                    enemy.Crash();
                }
                else if (!LevelController.IsWin && enemy.IsTriggered)
                {
                    Die();
                    enemy.Crash();
                }
            
            }
            else if (other.tag == "booster")
            {
                BoosterView booster = other.GetComponent<BoosterView>();
                // Boosters with IsPlayer set are skipped; others are collected, announced with
                // BoosterUseSignal(true) and removed.
                if (!booster.IsPlayer)
                {
                    LevelController.Collect(booster.Type);
                    BoosterUseSignal.Dispatch(true);
                    booster.Die();
                }
            }else if(other.tag == "boss")
            {
                Die();
            }else if (other.tag == "bullet")
            {
                BulletView bullet = other.GetComponent<BulletView>();
                
                // Bullets flagged IsBlockTrigger pass through without harm.
                if(!bullet.IsBlockTrigger)
                    Die();
            }
        }

        private void OnStopLevel(StopLevelType type)
        {
            // On any result except Fail, a player still standing waits 2 s, then flies to the origin while
            // rising 7 units, growing to 10x and spinning. It is removed 1 s after the flight
            // ends, at 5 s.
            if(type != StopLevelType.Fail && !IsCrashed)
            {
                float delay = 2f;
                DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .AppendInterval(delay)
                .Append(transform.DOBlendableLocalMoveBy(-transform.localPosition, delay)
                    .SetEase(Ease.InOutQuad))
                .Join(transform.DOBlendableLocalMoveBy(new Vector3(0, 7, 0), delay)
                    .SetEase(Ease.InOutQuad))
                .Join(transform.DOScale(10, delay)
                    .SetEase(Ease.OutSine))
                .Join(transform.DOLocalRotate(new Vector3(0, 360, 0), delay, RotateMode.FastBeyond360)
                    .SetEase(Ease.OutSine));

                // Removal runs in its own sequence at delay * 2 + 1 = 5 s and is forced, so no
                // death sound or particles play.
                DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .AppendInterval(delay * 2 + 1)
                .AppendCallback(() =>
                {
                    DestroyPLayer(true);
                });
            }
        }

        private void OnInput(Side2D command)
        {
            // A pause lock drops the command and leaves Direction as it was.
            if(_isPauseLockInput)
                return;
            
            // While blocked or locked, the command is dropped and Direction reports None.
            if(_isBlockInput || IsLockMove)
            {
                Direction = Side2D.None;
                return;
            }
  
            // At X = 2 a Right command sets Direction to None, dispatches BlockMovePlayerSignal
            // and does not move; each edge works the same way.
            var min = -2;
            var max = 2;
           
            if (command == Side2D.Right && _moveBox.Pos.X == max
                || command == Side2D.Left && _moveBox.Pos.X == min
                || command == Side2D.Top && _moveBox.Pos.Y == max
                || command == Side2D.Bottom && _moveBox.Pos.Y == min)
            {
                Direction = Side2D.None;
                BlockMovePlayerSignal.Dispatch();
                return;
            }

            // The target is the current position indexed by the command, the same way each E9's
            // next cell is taken from its own Direction below.
            Index2D targetPos = GetPosition()[command];
            Direction = command;

            bool blockMove = false;

            // The first E9 on the target cell, or one whose next cell is the target with
            // GetMoveTimeScale above 0.5, is turned to the player's direction; the loop stops
            // after one redirect.
            foreach (var e in LevelController.Elements)
            {
                if (e.Type == ElementType.E9 && e.GetPosition() == targetPos)
                {
                    E9View view = (E9View)e;
                    view.ChangeDirection(Direction);
                    break;
                }
                else if (e.Type == ElementType.E9)
                {
                    Index2D enemyPos = e.GetPosition()[e.Direction];

                    if (enemyPos == targetPos)
                    {
                        E9View view = (E9View)e;

                        if (view.GetMoveTimeScale(targetPos) > 0.5f)
                        {
                            view.ChangeDirection(Direction);
                            break;
                        }
                    }
                }
            }

            if(blockMove)
                _moveBox.Move(Side2D.None, _moveSpead, _animationCurve);
            else
                _moveBox.Move(command, _moveSpead, _animationCurve);
        }

        /// <summary>
        /// Complete jumps pending booster fades to their end so HideBooster's deactivation still
        /// runs; the flash loop is killed outright and is started only by ShowBooster.
        /// </summary>
        public void ResetBoosterView()
        {
            DOTween.Complete(ANIMATION_BOOSTER_KEY);
            DOTween.Kill(ANIMATION_BOOSTER_FLASH);
            
            Debug.Log("ResetBoosterView " + LevelController.CurrentBooster);

            // With BR1 current the piece snaps to 1.2x, its mesh fades out at once and the booster
            // shows opaque at scale 1; otherwise the reverse happens. Every tween here has zero
            // length.
            if(LevelController.CurrentBooster == ElementType.BR1)
            {
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                
                Material m = _playerMeshRenderer.materials[0];
                if(m != null)
                    m.DOFade(0, 0).SetId(ANIMATION_BOOSTER_KEY);
                else
                    Debug.LogWarning("player material is not found");

                BoosterView booster = _boosters[ElementType.BR1];
                booster.gameObject.SetActive(true);
                booster.Renderer.material.DOFade(1, 0).SetId(ANIMATION_BOOSTER_KEY);
                booster.transform.DOScale(1, 0).SetId(ANIMATION_BOOSTER_KEY);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);
                Material m = _playerMeshRenderer.materials[0];
                if (m != null )
                    m.DOFade(1, 0).SetId(ANIMATION_BOOSTER_KEY);
                else
                    Debug.LogWarning("player material is not found");

                BoosterView booster = _boosters[ElementType.BR1];
                booster.Renderer.material.DOFade(0, 0).SetId(ANIMATION_BOOSTER_KEY);
                booster.gameObject.SetActive(false);
            }

           
        }

        /// <summary>
        /// With no booster nothing changes; any other value shows the BR1 view, since _boosters
        /// holds only that entry. The piece grows to 1.2x and its mesh fades out over 0.5 s.
        /// </summary>
        public void UseBooster(bool isCollected)
        {
            if(LevelController.CurrentBooster == ElementType.NONE)
                return;
            
            this.transform
                .DOScale(1.2f, 0.5f)
                .SetEase(Ease.OutBack)
                .SetId(ANIMATION_BOOSTER_KEY);
  
            Material m = _playerMeshRenderer.materials[0];
            if(m != null)
                m.DOFade(0, 0.5f).SetId(ANIMATION_BOOSTER_KEY);
            else
                Debug.LogWarning("player material is not found");

            ShowBooster();
        }

        /// <summary>
        /// Reverses UseBooster over 0.5 s: scale back to 1, mesh opaque, and the booster faded out
        /// and then deactivated.
        /// </summary>
        public void CancelBooster()
        {
            this.transform
                .DOScale(1, 0.5f)
                .SetEase(Ease.OutBack)
                .SetId(ANIMATION_BOOSTER_KEY);
  
            Material m = _playerMeshRenderer.materials[0];
            if (m != null )
                m.DOFade(1, 0.5f).SetId(ANIMATION_BOOSTER_KEY);
            else
                Debug.LogWarning("player material is not found");

            HideBooster();
        }

        void ShowBooster()
        {
            BoosterView booster = _boosters[ElementType.BR1];
            booster.gameObject.SetActive(true);
            booster.Renderer.material.DOFade(1, 0.5f).SetId(ANIMATION_BOOSTER_KEY);
            // The flash loop starts only after the 0.5 s scale-in completes.
            booster.transform.DOScale(1, 0.5f).SetId(ANIMATION_BOOSTER_KEY).OnComplete(() => DoBoosterFlash(booster));
            SoundManager.Play(FX.BoosterOn);
        }

        Tween DoBoosterFlash(BoosterView booster)
        {
            // Killing first keeps at most one flash loop running.
            DOTween.Kill(ANIMATION_BOOSTER_FLASH);
            float delay = 0.1f;
            // Each loop takes 0.1 s to the flash colour and 0.1 s back to the colour captured in
            // LoadBooster, so 9999 loops last about 2000 s unless killed.
            return DOTween.Sequence()
                .SetLoops(9999)
                .SetId(ANIMATION_BOOSTER_FLASH)
                .Append(booster.Renderer.material.DOColor(_boosterFlashColor, delay))
                .Append(booster.Renderer.material.DOColor(_boosterStartColor, delay));
        }

        void HideBooster()
        {
            DOTween.Kill(ANIMATION_BOOSTER_FLASH);

            BoosterView booster = _boosters[ElementType.BR1];
            // Deactivation waits for the fade, and ResetBoosterView's Complete can force it early.
            booster.Renderer.material.DOFade(0, 0.5f).SetId(ANIMATION_BOOSTER_KEY).OnComplete(() => booster.gameObject.SetActive(false));
            SoundManager.Play(FX.BoosterOff);
        }

        /// <summary>
        /// Builds the display-only booster: the BR1 prefab is loaded from Resources by name and
        /// loses its StartBehaviour and IdleBehaviour components and its collider, so it neither
        /// animates on its own nor triggers collisions.
        /// </summary>
        BoosterView LoadBooster()
        {
            var prefab = Resources.Load<GameObject>(ElementType.BR1.ToString());
            var instance = Instantiate(prefab);

            StartBehaviour[] startBehaviours = instance.GetComponents<StartBehaviour>();
            foreach (var beh in startBehaviours)
                Destroy(beh);

            IdleBehaviour[] idleBehaviours = instance.GetComponents<IdleBehaviour>();
            foreach (var beh in idleBehaviours)
                Destroy(beh);
            
            Collider collider = instance.gameObject.GetComponent<Collider>();
            Destroy(collider);

            BoosterView boosterView = instance.GetComponent<BoosterView>();
            boosterView.transform.localPosition = Vector3.zero;

            // With worldPositionStays false, the zero local position ends up relative to the
            // container.
            boosterView.transform.SetParent(_boosterViewContainer, false);
            boosterView.transform.localEulerAngles = Vector3.zero;

            // The start colour is read before the fade to 0 so the flash loop can return to it.
            _boosterStartColor = boosterView.Renderer.material.color;

            boosterView.Renderer.material.DOFade(0, 0);
            boosterView.SpawnAsPlayer();
            boosterView.gameObject.SetActive(false);

            return boosterView;
        }

        void OnEndStartAnimation()
        {
            _isBlockInput = false;
        }

        public void Show()
        {
            _view.SetActive(true);
            // Re-enables the collider that Hide turns off and plays the start animation, whose end
            // unblocks input.
            _collider.enabled = true;
            _startBehaviour.Play();
        }

        public void Hide()
        {
            _view.SetActive(false);
            _collider.enabled = false;
        }

        public void OnPause(bool pause, bool isLockInput)
        {
            // Input locks only when pausing with isLockInput; any unpause clears the lock.
            _isPauseLockInput = pause && isLockInput;
            _moveBox.Pause(pause);
        }


    }
}
