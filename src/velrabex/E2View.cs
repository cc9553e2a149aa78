/*
 * Drives an enemy that patrols back and forth, reversing direction once a step counter reaches
 * SpawnDesc.LoopSteps. When IsWaitLoop is set, SetRespawn works out a respawn delay from the
 * current leg and step count so that the replacement rejoins the patrol rhythm.
 */
using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

using DG.Tweening;

using dorridor;

namespace velrabex
{
    public class E2View : EnemyView
    {
        /// <summary>
        /// Counts moves on the current leg; it starts negative so the first leg is longer.
        /// </summary>
        private int _loopStepCount = 0;
        private Side2D _currentSide;

        protected override void Spawn ()
        {
            Type = ElementType.E2;
            _loopStepCount = 0;
            _currentSide = Direction;
            // For example, a scheme length of 5 and a wait of 1 start the count at -3, so the
            // first turn comes after LoopSteps + 3 moves.
            _loopStepCount -= _spawnConfig.schemeLenght - _spawnConfig.wait - 1;
        }

        protected override void Move ( Side2D side )
        {
            if ( IsLockMove )
            {
                return;
            }

            // The check runs before the move, so each later leg is exactly LoopSteps moves long.
            if ( _loopStepCount == SpawnDesc.LoopSteps )
            {
                _currentSide = _currentSide.Invert();
                _loopStepCount = 0;
            }

            MoveBox.Move ( _currentSide, GetSpeed (), _animationCurve );

            _loopStepCount++;
        }

        protected override void MoveRepite ()
        {
            Move ( Direction );
        }

        /// <summary>
        /// The wait counts the steps left until the patrol returns to its starting leg, minus the
        /// configured wait. If the enemy is on the reversed leg with one step or fewer left, one
        /// more full cycle is added. Negative results become 0.
        /// </summary>
        protected override void SetRespawn ()
        {
            base.SetRespawn ();

            if ( SpawnDesc.IsWaitLoop )
            {
                int wait = 3;

                if ( _currentSide == Direction )
                {
                    wait = SpawnDesc.LoopSteps * 2 - _loopStepCount - _spawnConfig.wait;
                }
                else
                {
                    wait = SpawnDesc.LoopSteps - _loopStepCount - _spawnConfig.wait;

                    if ( wait <= 1 )
                    {
                        wait = SpawnDesc.LoopSteps * 3 - _loopStepCount - _spawnConfig.wait;
                    }
                }

                if ( wait < 0 )
                {
                    wait = 0;
                    Debug.LogWarning ( "wait " + wait );
                }

                SpawnDesc.WaitBeforeSpawn = wait;
            }
        }
    }
}
