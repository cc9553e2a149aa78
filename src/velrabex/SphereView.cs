/*
 * A collectible grid element that is taken from and returned to an IPool<GameObject>. Spawn
 * records the pool and cell, places the object at the cell's X and Y as x and z at height 0.5 and
 * scale 0.6, and plays the start animation. Crash marks it crashed at once, swaps the idle
 * particles for crash particles and hides the mesh. Die then returns it to the pool 4 s later.
 */
using System;

using DG.Tweening;

using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.pool.api;

using dorridor;

namespace velrabex
{
    /// <summary>
    /// Signal carrying a single bool argument.
    /// </summary>
    public class CollectSphereSignal : strange.extensions.signal.impl.Signal<bool>
    {
    }

    public class SphereView : View, IGameElement
    {
        [SerializeField]
        GameObject _view;

        [SerializeField]
        ParticleSystem _crashParticle;

        [SerializeField]
        ParticleSystem _idleParticle;

        [SerializeField]
        StartBehaviour _startBehaviour;

        Index2D _pos;
        int _moveCount;
        IPool<GameObject> _pool;

        public ElementType Type
        {
            get
            {
                return ElementType.SPH;
            }
        }

        /// <summary>
        /// Direction is always None for a sphere.
        /// </summary>
        public Side2D Direction
        {
            get
            {
                return Side2D.None;
            }
        }

        public bool IsCrashed
        {
            get;
            private set;
        }

        public bool IsLockMove { get; set; }

        public bool IsCrashBlocked
        {
            get;
            private set;
        }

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

        public void Spawn(Index2D pos, IPool<GameObject> pool)
        {
            _pool = pool;
            _pos = pos;
            // Clearing IsCrashed makes a reused pooled instance collectible again.
            IsCrashed = false;

            transform.localPosition = new Vector3(pos.X, 0.5f, pos.Y);
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            _view.SetActive(true);
            gameObject.SetActive(true);
            _startBehaviour.Play();
        }

        public Index2D GetPosition()
        {
            return _pos;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void TeleportTo(Index2D to)
        {
            Debug.LogWarning("TeleportTo not implemented!");
        }

        public void Crash()
        {
            // Set before the delay so PlayerView ignores this sphere during the 4 s wait.
            IsCrashed = true;
            _idleParticle.Stop();
            _crashParticle.Play();
            _view.SetActive(false);
            
            // The object stays active for 4 s, letting the crash particles play, before it goes
            // back to the pool.
            CoroutineExecuter.Execute(() =>
            {
                Die();
            }, 4f);
        }

        public void Die(bool force = false)
        {
            // force is ignored; the object is handed back to the pool and deactivated.
            _pool.ReturnInstance(gameObject);
            gameObject.SetActive(false);
        }

        public void OnPause(bool pause, bool isLockInput)
        {
        }
    }
}
