using dorridor;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// An element on the level grid: the player, a crystal, an enemy, a boss, a bullet or a booster.
    /// </summary>
    public interface IGameElement
    {
        ElementType Type { get; }

        /// <summary>
        /// Side the element moves to; None for elements that do not move.
        /// </summary>
        Side2D Direction { get; }

        bool IsLockMove { get; set; }

        bool IsCrashBlocked { get; }

        Index2D GetPosition();

        Transform GetTransform();

        void TeleportTo(Index2D to);

        void Die(bool force = false);

        void OnPause(bool pause, bool isLockInput);
    }
}
