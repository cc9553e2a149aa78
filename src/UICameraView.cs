/*
 * Caches the Camera component from its own GameObject in Awake for others to read.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class UICameraView : View
{
    public Camera Camera { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        Camera = transform.GetComponent<Camera>();
    }
}
