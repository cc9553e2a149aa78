/*
 * Runs a boss enemy as a chain of DOTween sequences that all share one tween id. Spawn raises the
 * model and taunts the player. After that the boss is either removed at once or starts an attack
 * loop, in which AnimateAttack fires OnAttack bullets that later spawn small enemies. Player
 * sphere collections reach OnCollectSphere, which reacts to LevelController.Score and calls Die
 * when it reaches 0. Hide and Die stop the tagged tweens and unsubscribe from the collection
 * signal. After a delay they dispatch DieEnemySignal, plus BossDieSignal when the score is 0.
 */
using System;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.pool.api;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using dorridor;

namespace velrabex
{
    /// <summary>
    /// Implements IGameElement with a fixed type B1, no direction and a grid position of
    /// Index2D.Zero, so the boss is always reported at the board centre.
    /// </summary>
    public class BossView : View, IGameElement
    {
        /// <summary>
        /// Id passed to SetId on this view's tweens, so DOTween.Kill, Pause and Play with it act on
        /// all of them together; tweens built without SetId are not affected.
        /// </summary>
        protected object ANIMATION = UniqueAnimationId.Get ();

        [SerializeField]
        protected Transform _gunTransform;

        [SerializeField]
        protected Transform _view;

        [SerializeField]
        protected ParticleSystem _particleBlow;

        [SerializeField]
        protected HighlightRendererBehaviout _light;

        /// <summary>
        /// Part moved by AnimateMouth; its starting rotation and position are captured in Start and
        /// restored after each mouth motion.
        /// </summary>
        public Transform _boss1;
        public Transform _boss2;

        [Inject ( GameElement.BOSS_BULLET )]
        public IPool<GameObject> bossBulletPool { get; private set; }
        [Inject ( GameElement.GAME_VIEW )]
        public GameView GameView { get; private set; }

        /// <summary>
        /// Set by Spawn and read by Hide and Die for Once and Type, so Spawn must run before either
        /// of them.
        /// </summary>
        private SpawnDesc _desc;
        public Transform View { get { return _view; } }

        [Inject]
        public HilightFastGroundSignal HilightFastGroundSignal { get; private set; }

        [Inject]
        public EnemySpawnSignal EnemySpawnSignal { get; private set; }

        [Inject]
        public DieEnemySignal DieEnemySignal { get; private set; }
        [Inject]
        public CollectSphereSignal CollectSphereSignal { get; private set; }
        [Inject]
        public BossDieSignal BossDieSignal { get; private set; }
        [Inject]
        public LevelController LevelController { get; private set; }
        [Inject ( GameElement.GAME_CAMERA )]
        public GameCameraView Camera { get; private set; }

        [Inject]
        public ShowLevelMessageSignal ShowLevelMessageSignal {  get; private set; }

        public bool IsLockMove { get;  set; }

        public bool IsCrashBlocked { get;  set; }

        /// <summary>
        /// Start rotation and the same rotation with x forced to 15 degrees; AnimateMouth swings
        /// _boss1 between them.
        /// </summary>
        protected  Vector3 _startRotate = new Vector3 ();
        protected  Vector3 _targetRotate = new Vector3 ();
        private Vector3 _startLocalPos1;

        /// <summary>
        /// Cleared by Spawn and set by Hide and Die; OnAttack checks it so a pending attack
        /// callback fires nothing after death.
        /// </summary>
        protected bool _isDied;

        /// <summary>
        /// Step handed to spawned cubes via EnemySpawnSignal and unblocked for crystal spawning in
        /// StartPhase.
        /// </summary>
        protected StepDesc _step;

        protected override void Start()
        {
            base.Start();

            _startRotate = _boss1.localRotation.eulerAngles;
            _targetRotate = _startRotate;
            // Only the x angle changes, so the mouth motion is a tilt about the x axis to 15
            // degrees.
            _targetRotate.x = 15;

            _startLocalPos1 = _boss1.localPosition;
        }

        protected virtual void Update ()
        {
            // Pressing B runs the animated, non-forced death.
            if ( Input.GetKeyDown ( KeyCode.B ) )
            {
                Die ( false );
            }
        }

        protected override void OnDestroy ()
        {
            // Killing before base.OnDestroy stops the tagged tweens, so their callbacks don't
            // touch this view after it is destroyed.
            DOTween.Kill ( ANIMATION );
            base.OnDestroy ();
        }

        protected virtual void ShowStartMessage ()
        {
            ShowMessage ( 0 );
        }

        protected void ShowMessage ( int decade )
        {
            // The taunt repeats every ten levels; with decade 0 it fires on levels 1, 4, 7 and 10,
            // and with decade 1 on 11, 14, 17 and 20. Other levels show nothing.
            int levelOffset = decade * 10;

            if ( LevelController.LevelDesc.LevelNumber == levelOffset + 1 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_who_is_here" ), true );
            }
            else
            if ( LevelController.LevelDesc.LevelNumber == levelOffset + 4 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_you_ch_n_ps" ), true );
            }
            else
            if ( LevelController.LevelDesc.LevelNumber == levelOffset + 7 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_better_give_up" ), true );
            }
            else
            if ( LevelController.LevelDesc.LevelNumber == levelOffset + 10 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_ahaha" ), true );
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_your_dead" ), true );
            }
        }

        public virtual void SpawnOnScreen()
        {
            _view.localPosition = Vector3.zero;
        }

        public virtual void Spawn ( StepDesc step, SpawnDesc desc )
        {
            _isDied  = false;
            Debug.LogWarning ( "Spawn" );
            _desc = desc;

            _step = step;

            transform.localPosition = new Vector3 ( 0.0f, 0.0f, 0.0f );
            // The model starts 15 units below and 5 units behind its parent, hidden under the
            // board, and the following sequence lifts it up.
            _view.localPosition = new Vector3 ( 0.0f, -15.0f, +5.0f );
            _view.eulerAngles = new Vector3 ( 0, 0.0f, 0.0f );

            _view.gameObject.SetActive ( true );

            // The sequence after this waits 1 s and then rises to world Y 0 over 2 s with an
            // overshoot. It then taunts and rocks forward to 35 degrees and back three times, each
            // loop 0.6 s with a mouth motion at the peak, and settles at 15 degrees.
            gameObject.SetActive ( true );

            // Animation /////////////

            DOTween.Sequence ().SetId ( ANIMATION ).AppendInterval ( 1.0f ).Append ( _view.DOMoveY ( 0.0f, 2.0f ).SetEase ( Ease.OutBack ) ).AppendCallback ( () =>
            {
                ShowStartMessage ();
                SoundManager.Play ( FX.BossHaha );
            } ).Append ( DOTween.Sequence ().SetId ( ANIMATION ).Append ( _view.DOLocalRotate ( new Vector3 ( 35.0f, 0.0f, 0.0f ), 0.3f ).OnComplete ( () =>
            {
                AnimateMouth ( 0.0f );
            } ) ).Append ( _view.DOLocalRotate ( new Vector3 ( 0.0f, 0.0f, 0.0f ), 0.3f ) ).SetLoops ( 3 ) ).Append ( _view.DOLocalRotate ( new Vector3 ( 15.0f, 0.0f, 0.0f ), 0.3f ) ).AppendCallback ( () =>
            {
                // A Once spawn only makes an appearance and leaves; otherwise the boss starts
                // listening for sphere collections and begins fighting.
                if ( desc.Once )
                {
                    Hide ();
                }
                else
                {
                    CollectSphereSignal.AddListener ( OnCollectSphere );

                    StartPhase ();

                }
            } );
        }

        /// <summary>
        /// Enemy spawning and crystal spawning stay blocked until the intro ends here.
        /// </summary>
        protected virtual void StartPhase ()
        {
            LevelController.IsBlockSpawnEnemy = false;
            Phase1 ();
            _step.CristalSpawnBlocked = false;
        }

        protected virtual Sequence Phase1 ()
        {
            // Each cycle slides to world X 1 and then to X -1, 2 s each with an InBack ease,
            // attacking after each slide. The final callback starts a new cycle only while Score
            // is above 0, so the loop ends by itself when Score drops to 0.
            return DOTween.Sequence ().SetId ( ANIMATION ).Append ( _view.DOMoveX ( 1.0f, 2.0f ).SetEase ( Ease.InBack ) ).AppendCallback ( ()=>
            {
                AnimateAttack ();
            } ).Append ( _view.DOMoveX ( -1.0f, 2.0f ).SetEase ( Ease.InBack ) ).AppendCallback ( () =>
            {
                AnimateAttack ();
                if ( LevelController.Score > 0 )
                {
                    Phase1 ();
                }
            } );
        }

        public virtual void Hide ()
        {

            // Hide always stops animations and unsubscribes; the exit animation and signals below
            // run only for a Once spawn.
            _isDied  = true;
            DOTween.Kill ( ANIMATION );

            CollectSphereSignal.RemoveListener ( OnCollectSphere );

            if ( _desc.Once )
            {
                // This delay has no id, so the Kill calls on ANIMATION don't cancel it and
                // spawning is re-enabled 2 s later anyway.
                DOTween.Sequence ().AppendInterval ( 2.0f ).AppendCallback ( () =>
                {
                    LevelController.IsBlockSpawnEnemy = false;
                } );


                // Sinks the model back to local Y -15 over 1.5 s, hides it, waits 1 s, then
                // reports the death.
                DOTween.Sequence ().SetId ( ANIMATION ).AppendInterval ( 0.10f ).Append ( _view.DOLocalMoveY ( -15.0f, 1.50f ) ).AppendCallback ( () =>
                {
                    _view.gameObject.SetActive ( false );
                } ).AppendInterval ( 1.0f ).AppendCallback ( () =>
                {
                    DieEnemySignal.Dispatch ( _desc.Type, gameObject );

                    if ( LevelController.Score == 0 )
                    {
                        BossDieSignal.Dispatch ();
                    }

                   DOTween.Kill ( ANIMATION );
                } );
            }
        }

        public virtual void Die ( bool force = false)
        {

            _isDied = true;

           DOTween.Kill ( ANIMATION );

            CollectSphereSignal.RemoveListener ( OnCollectSphere );

            // A forced death reports at once with no animation; otherwise the death plays out over
            // about 3.9 s.
            if ( force )
            {
                if ( _desc == null )
                {
                    Debug.LogWarning ( "desc == null" );
                }
                if ( gameObject == null )
                {
                    Debug.LogWarning ( "gameObject == null" );
                }
                DieEnemySignal.Dispatch ( _desc.Type, gameObject );

                if ( LevelController.Score == 0 )
                {
                    BossDieSignal.Dispatch ();
                }
            } 
            else
            {
                if ( _desc.Once )
                {
                    DOTween.Sequence ().AppendInterval ( 2.0f ).AppendCallback ( () =>
                    {
                        LevelController.IsBlockSpawnEnemy = false;
                    } );
                }

                // Timing: 0.1 s delay, shrink to 0.7 in 0.5 s, swell to 1.2 in 0.3 s, then burst
                // particles at the model's position, then a 3 s wait before the signals.
                DOTween.Sequence ().SetId ( ANIMATION ).AppendInterval(0.1f).Append ( _view.DOScale ( 0.7f, 0.5f ) ).Append ( _view.DOScale ( 1.2f, 0.3f ) ).AppendCallback ( () =>
                {
                    _view.gameObject.SetActive ( false );
                    _particleBlow.transform.position = _view.position;
                    _particleBlow.Play ();
                    SoundManager.Play ( FX.BossDie );
                } ).AppendInterval ( 3.0f ).AppendCallback ( () =>
                {
                    DieEnemySignal.Dispatch ( _desc.Type, gameObject );

                    if ( LevelController.Score == 0 )
                    {
                        BossDieSignal.Dispatch ();
                    }

                   DOTween.Kill ( ANIMATION );
                } );
            }
        }

        public ElementType Type { get { return ElementType.B1; } }

        public Side2D Direction { get { return Side2D.None; } }

        protected virtual void OnAttack ()
        {
            if ( _isDied )
            {
                return;
            }

            // Takes a bullet from the pool, resets it and launches it from the gun position in
            // world space while it is parented to the enemies container.
            BulletView bullet = bossBulletPool.GetInstance ().GetComponent<BulletView> ();
            bullet.Spawn ( false, 1.0f );
            BulletColor.SetDefault( bullet.Renderer );
            Transform bulletTransform = bullet.transform;
            bulletTransform.SetParent ( GameView.EnemysContainer );
            bulletTransform.position = _gunTransform.position;

            // Picks one of 25 board cells: random indices 0..4 are shifted to world coordinates
            // -2..2. For example x 4 and z 0 give target (2, 0.5, -2).
            int x = UnityEngine.Random.Range ( 0, 5 );
            int z = UnityEngine.Random.Range ( 0, 5 );
            Vector3 target = new Vector3 ( x - 2, 0.5f, z - 2 );

            bullet.gameObject.SetActive ( true );

            // Highlights the landing cell using the unshifted 0..4 indices, warning the player
            // before the bullet lands.
            HilightFastGroundSignal.Dispatch ( x, z );

            // When the bullet dies it goes back to the pool and is deactivated, so the same object
            // can be reused by a later attack.
            bullet.SetDieAction ( () => 
            {
                bossBulletPool.ReturnInstance ( bullet.gameObject );
                bullet.gameObject.SetActive ( false );
            } );

            // The bullet grows from 0.2 to full size over 1 s while jumping 4 units high in one
            // arc that lasts 1.5 s. Only the jump carries the id, so pausing stops the arc but not
            // the growth.
            bulletTransform.localScale = new Vector3 ( 0.2f, 0.2f, 0.2f );
            bulletTransform.DOScale ( Vector3.one, 1.0f );
            // On landing the camera shakes, the bullet crashes and a small enemy appears on the
            // target cell.
            bulletTransform.DOJump ( target, 4.0f, 1, 1.5f ).SetEase ( Ease.InCubic ).SetId ( ANIMATION ).OnComplete( () => 
            {
                ShakeCamera ();
                bullet.Crash ();
                OnSpawnCube ( target, ElementType.E1 );
            } );
        }

        private void OnCollectSphere ( bool isPlayerCollect )
        {
            // Only collections by the player hurt the boss.
            if ( !isPlayerCollect )
            {
                return;
            }

            AnimationDamage ();

            // The checks are separate ifs on the Score after the collection: taunts at 9, 5 and 1,
            // and at 0 a victory line followed by the animated death.
            if(LevelController.Score == 9)
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_ouch" ), true );
                SoundManager.Play ( FX.BossOuch1 );
            }

            if ( LevelController.Score == 5 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_better_give_up" ), true );
                SoundManager.Play ( FX.BossOuch2 );
            }

            if ( LevelController.Score == 1 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_arrr" ), true );
                SoundManager.Play ( FX.BossOuch1 );
            }

            if ( LevelController.Score == 0 )
            {
                ShowLevelMessageSignal.Dispatch ( Localizator.Instance.Get ( "%boss_you_win" ), true );
                SoundManager.Play ( FX.BossOuch2 );

                Die ();
            }
        }

        public void TeleportTo ( Index2D to )
        {
            Debug.LogWarning ( "TeleportTo not implemented!" );
        }

        public Transform GetTransform ()
        {
            return transform;
        }

        protected virtual void OnSpawnCube (  Vector3 target, ElementType type  )
        {
            // Target x and z are whole numbers from OnAttack, so the int casts are exact. For
            // example (2, 0.5, -2) gives index (2, -2) and scheme "1:x2:y-2".
            Index2D newPos = new Index2D ( ( int )target.x, ( int )target.z );
            string scheme = "1:x" + newPos.X + ":y" + newPos.Y;

            SpawnDesc spawnDesc = new SpawnDesc ();
            spawnDesc.ShowTime = 0.1f;
            spawnDesc.Scale = 0.6f;

            // The same one-cell scheme is registered for all four sides, with a short show time
            // and a 0.6 scale, and the spawn is forced crash-blocked.
            spawnDesc.IsForceCrashBlocked = true;

            spawnDesc.Schemes.Add ( new SchemeDesc ( SchemeType.Up, scheme ) );
            spawnDesc.Schemes.Add ( new SchemeDesc ( SchemeType.Bottom, scheme ) );
            spawnDesc.Schemes.Add ( new SchemeDesc ( SchemeType.Right, scheme ) );
            spawnDesc.Schemes.Add ( new SchemeDesc ( SchemeType.Left, scheme ) );

            EnemySpawnSignal.Dispatch ( spawnDesc, _step );
        }

        protected virtual void AnimateAttack()
        {
            // Outside of play no attack animation or bullet is started.
            if ( !LevelController.InGame )
            {
                return;
            }

            // Tilts to 35 degrees in 0.3 s with a mouth motion at the end, then back to 15 degrees
            // in 0.3 s. The bullet is fired 0.2 s in, before the tilt finishes.
            DOTween.Sequence().SetId(ANIMATION).Append ( _view.DOLocalRotate ( new Vector3 ( 35.0f, 0.0f, 0.0f ), 0.3f ).OnComplete ( () =>
            {
                AnimateMouth ( 0.0f );
            } ) ).Append ( _view.DOLocalRotate ( new Vector3 ( 15.0f, 0.0f, 0.0f ), 0.3f ) ).InsertCallback(0.2f, OnAttack);
        }

        protected virtual void AnimateMouth ( float openWait )
        {
            // The mouth drops 0.3 units below its start height; for example, local y 0.5 dips to
            // 0.2 and returns.
            float newPos = _startLocalPos1.y - 0.30f;

            // The rotation carries the id, but the drop sequence does not, so Kill or Pause on
            // ANIMATION leaves the drop running.
            DOTween.Sequence ().SetId ( ANIMATION ).Append ( _boss1.DOLocalRotate ( _targetRotate, 0.30f ).SetEase ( Ease.OutBack ) ).AppendInterval ( openWait )
                .Append ( _boss1.DOLocalRotate ( _startRotate, 0.40f ) );
            DOTween.Sequence ().Append ( _boss1.DOLocalMoveY ( newPos, 0.30f ).SetEase ( Ease.OutBack ) ).AppendInterval ( openWait )
                .Append ( _boss1.DOLocalMoveY ( _startLocalPos1.y, 0.40f ) );
        }

        protected void AnimationDamage ()
        {
            // The shake lasts 0.5 s with strength 15, vibrato 10 and randomness 90, and then the
            // model snaps to a 35 degree tilt in 0.1 s.
            DOTween.Sequence ().SetId ( ANIMATION ).Append ( _view.DOShakeRotation ( 0.5f, 15.0f, 10, 90 ) ).Append ( _view.DOLocalRotate ( new Vector3 ( 35.0f, 0.0f, 0.0f ), 0.10f ) );
            _light.Execute ();
        }

        protected void ShakeCamera ()
        {
            // The shake vector has only a negative Y part, so the camera jolts vertically.
            Camera.Camera.DOShakePosition ( 0.5f, new Vector3 ( 0.0f, -1.0f ), 10, 90 ).SetId ( ANIMATION );
        }

        public Index2D GetPosition ()
        {
            return Index2D.Zero;
        }

        public Tween AnimateLaughter ( int count = 999 )
        {
            // Both motions are relative rotations built from the current local angles with 35
            // degrees taken from or added to one axis: x for the nod, y for the sway.
            Vector3 rotate1 = _view.localEulerAngles;
            Vector3 target1 = rotate1;
            target1.x += 35.0f;
            rotate1.x -= 35.0f;

            Vector3 rotate2 = _view.localEulerAngles;
            Vector3 target2 = rotate2;
            target2.y += 35.0f;
            rotate2.y -= 35.0f;

            // The sway runs in its own looping sequence that isn't returned, so only Kill or Pause
            // on ANIMATION stops it together with the nod.
            DOTween.Sequence ().SetId ( ANIMATION ).Append ( _view.DOBlendableLocalRotateBy ( rotate2, 1.0f ) ).Append ( _view.DOBlendableLocalRotateBy ( target2, 1.0f ) ).SetLoops ( count );

            // The default count of 999 loops keeps the laugh going until the tweens are killed;
            // the returned tween is the nod, which moves the mouth at each forward tilt.
            return  DOTween.Sequence ().SetId ( ANIMATION ).Append ( _view.DOBlendableLocalRotateBy ( target1, 0.30f ).OnComplete (()=> AnimateMouth ( 0.0f ) )).Append ( _view.DOBlendableLocalRotateBy ( rotate1, 0.30f ) ).SetLoops ( count );
        }
        public void OnPause ( bool pause, bool isLockInput )
        {
            if(pause)
            {
                // Pausing by id freezes every tagged tween of this boss, including a bullet's jump
                // in flight; untagged tweens keep running.
                DOTween.Pause ( ANIMATION );
            }
            else
            {
                DOTween.Play ( ANIMATION );
            }
        }

        public void StopAnimation ()
        {
          DOTween.Kill ( ANIMATION );
        }
    }
}
