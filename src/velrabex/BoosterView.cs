/*
 * A game element spawned either as the player's booster or at a grid cell, which reports its
 * removal through an injected signal. Spawn sets the type, places the object at the config
 * position and activates it. Die dispatches BoosterDieSignal with the type and this view, then
 * deactivates the object. GetPosition returns Index2D.Zero whatever the placement, and pause and
 * teleport requests change nothing here.
 */
using dorridor;
using strange.extensions.mediation.impl;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace velrabex
{
    public class BoosterView : View, IGameElement
    {
        #region Injects
        
        [Inject]
        public BoosterDieSignal BoosterDieSignal { get; private set; }

        #endregion Injects

        #region Exposed fields

        [SerializeField] private Transform _view;
        [SerializeField] private MeshRenderer _renderer;
        
        #endregion Exposed fields

        #region Fields
        
        public ElementType Type { get; private set; }
        public Side2D Direction => Side2D.None;
        public Transform View => _view;
        public MeshRenderer Renderer => _renderer;
        public bool IsLockMove { get; set; }
        public bool IsCrashBlocked { get; set; }

        public bool IsPlayer { get; private set; }

        #endregion Fields

        #region MonoBehaviour

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        
        protected override void Start()
        {
            base.Start();
        }
        
        #endregion MonoBehaviour
        
        /// <summary>
        /// Only sets the flag: unlike Spawn it neither moves nor activates the object, and Type
        /// keeps whatever value it already held.
        /// </summary>
        public void SpawnAsPlayer()
        {
            IsPlayer = true;
        }
        
        public void Spawn(ElementType type, SpawnConfig config)
        {
            IsPlayer = false;
            
            Type = type;
            
            // Grid X maps to world X and grid Y to local Z, with the height fixed at 0.5; e.g.
            // position (2,3) puts the object at (2, 0.5, 3).
            transform.localPosition = new Vector3(config.position.X, 0.5f, config.position.Y);
            transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

            // Activation comes last, so the object shows up already placed and scaled.
            gameObject.SetActive(true);
        }
        
        public void TeleportTo(Index2D to)
        {
            Debug.LogWarning("TeleportTo not implemented!");
        }

        public Transform GetTransform()
        {
            return transform;
        }
        
        public void Die(bool force = false)
        {
            // The signal fires before deactivation, so listeners still get an active object with
            // its current Type.
            BoosterDieSignal.Dispatch(Type, this);
            gameObject.SetActive(false);
        }

        public Index2D GetPosition()
        {
            return Index2D.Zero;
        }

        public void OnPause(bool pause, bool isLockInput)
        {
        }
    }
}
