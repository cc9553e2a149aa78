/*
 * Caches this object's own Camera component in Awake, after the base view setup, and exposes it
 * read-only as Camera.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class GameCameraView : View
{
    public Camera Camera { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Camera = transform.GetComponent<Camera>();
    }
}
