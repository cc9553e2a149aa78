/*
 * A minimal IGameElement with type NONE and no direction. GetPosition always returns Index2D.Zero,
 * TeleportTo only logs a warning, and OnPause does nothing. Die invokes the action given through
 * SetDieAction.
 */
using System;
using dorridor;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace velrabex
{
    public class GameElementView : View, IGameElement
    {
        public ElementType Type => ElementType.NONE;
        public Side2D Direction => Side2D.None;

        public bool IsLockMove { get; set; }
        /// <summary>
        /// The setter is private and never used here, so the value stays false.
        /// </summary>
        public bool IsCrashBlocked { get; private set; }

        public Index2D GetPosition()
        {
            return Index2D.Zero;
        }

        private Action _dieAction;

        public void Die(bool force = false)
        {
            ActionUtility.SafeInvoke(_dieAction);
        }

        public void SetDieAction(Action action)
        {
            _dieAction = action;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void TeleportTo(Index2D to)
        {
            Debug.LogWarning("TeleportTo not implemented!");
        }

        public void OnPause(bool pause, bool isLockInput)
        {
        }
    }
}
