using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// A start (appear) animation that an IdleBehaviour on the same object waits for.
/// </summary>
public interface IStartBehaviour
{
    /// <summary>
    /// Dispatched when the object is set to its start state.
    /// </summary>
    Signal EndInitSignal { get; }

    /// <summary>
    /// Dispatched when the start animation has ended.
    /// </summary>
    Signal EndShowSignal { get; }

    /// <summary>
    /// Local position the start animation ends at.
    /// </summary>
    Vector3 TargetLocalPosition { get; }
}
