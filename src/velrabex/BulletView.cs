/*
 * A bullet game element with a visible child, a crash particle effect and an injected GameView.
 * Spawn records whether the bullet blocks triggers and scales it uniformly. Crash plays the
 * particles, hides the visual, plays a sound, marks the bullet as blocking and schedules Die for
 * two seconds later. Die runs whatever action SetDieAction stored, and re-enabling the object
 * shows the visual again.
 */
using System;
using dorridor;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace velrabex
{
    public class BulletView : View, IGameElement
    {
        #region Injects

        [Inject(GameElement.GAME_VIEW)]
        public GameView GameView { get; private set; }

        #endregion Injects

        #region Exposed fileds

        [SerializeField] private GameObject _view;

        [SerializeField] private ParticleSystem _particleCrash;
        [SerializeField] private Renderer _renderer;

        #endregion Exposed fileds

        #region Fields
        
        public bool IsBlockTrigger { get; private set; }

        public Renderer Renderer => _renderer;

        public float Scale { get; private set; }

        #endregion Fields

        #region MonoBehaviour
        protected override void Start()
        {
            base.Start();
            
            // Particle collision plane slot 0 is set once, from the plane GameView found by tag
            // when it last loaded a level.
            _particleCrash.collision.SetPlane(0, GameView.CollisionPlane);
        }

        #endregion MonoBehaviour

        public void Spawn(bool isBlockTrigger, float scale = 1)
        {
            IsBlockTrigger = isBlockTrigger;
            Scale = scale;

            transform.localScale = new Vector3(scale, scale, scale);
        }

        protected void OnEnable()
        {
            // Crash hides _view, so enabling the object again after a crash makes it visible.
            _view.SetActive(true);
        }

        public Index2D GetPosition()
        {
            return Index2D.Zero;
        }
        
        public void Crash()
        {
            _particleCrash.Play();
            _view.SetActive(false);
            SoundManager.Play(FX.CubeDrop);
            // The bullet counts as blocking for the two seconds between the crash and Die.
            IsBlockTrigger = true;
            // The particles keep playing during the delay while the mesh is hidden; Die
            // deactivates nothing itself and only invokes the stored action.
            CoroutineExecuter.Execute(() => { Die(); }, 2f);
        }

        private Action _dieAction;

        public ElementType Type => ElementType.SPH;

        public Side2D Direction => Side2D.Up;

        public void TeleportTo(Index2D to)
        {
            // Uses the world position, unlike the local position Spawn-style code uses elsewhere:
            // grid (X,Y) becomes (X, 0.5, Y).
            transform.position = new Vector3(to.X, 0.5f, to.Y);
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public bool IsLockMove { get; set; }

        public bool IsCrashBlocked { get; set; }
        
        public void SetDieAction(Action action)
        {
            _dieAction = action;
        }

        public void Die(bool force = false)
        {
            // _dieAction stays null until SetDieAction is called.
            ActionUtility.SafeInvoke(_dieAction);
        }

        public void OnPause(bool pause, bool isLockInput)
        {
        }
    }
}
