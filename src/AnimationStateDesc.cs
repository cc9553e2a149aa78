/*
 * Serializable record pairing an AnimationStateType key with two parameterless UnityEvents, one
 * for the start and one for the end of that state, editable in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AnimationStateEvent : UnityEvent
{

}

[Serializable]
public class AnimationStateDesc
{

    [SerializeField]
    public AnimationStateType Key;

    [SerializeField]
    public AnimationStateEvent AnimationStartEvent;

    [SerializeField]
    public AnimationStateEvent AnimationEndEvent;
}
