/*
 * Parameterless signal that PlayerView dispatches when a move would leave the grid.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace velrabex
{
    public class BlockMovePlayerSignal : Signal
    {
    }
}
