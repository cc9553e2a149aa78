/*
 * Flashes a set of sprite renderers each time BlockMovePlayerSignal fires. Each renderer tweens to
 * the color it had at Awake and then back to a serialized start color, a quarter second each way.
 * Enabling resets every renderer to the start color. All tweens share one id, so OnDestroy can
 * kill them together when it removes the listener.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;
using velrabex;
using UnityEngine;

public class BorderBehaviour : View
{
    [SerializeField]
    private List<SpriteRenderer> _renderers;
    [SerializeField]
    private Color _startColor;
    private Color _endColor;

    private object ANIMATION_KEY = UniqueAnimationId.Get();

    [Inject]
    public BlockMovePlayerSignal BlockMovePlayerSignal { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The first renderer's authored color becomes the flash color for every renderer, and an
        // empty list throws here.
        _endColor = _renderers[0].color;
    }

    protected override void Start()
    {
        base.Start();
        // The listener is added in Start, after base.Start, and OnDestroy removes it before
        // base.OnDestroy.
        BlockMovePlayerSignal.AddListener(OnBlockMove);
    }

    private void OnEnable()
    {
        foreach (var renderer in _renderers)
        {
            renderer.color = _startColor;
        }
    }

    protected override void OnDestroy()
    {
        DOTween.Kill(ANIMATION_KEY);
        BlockMovePlayerSignal.RemoveListener(OnBlockMove);
        base.OnDestroy();
    }

    private void DoFlick()
    {
        foreach (var renderer in _renderers)
        {
            DOTween.Sequence()
                .SetId(ANIMATION_KEY)
                .Append(renderer.DOColor(_endColor, .25f))
                .Append(renderer.DOColor(_startColor, .25f));
        }
    }

    private void OnBlockMove() {
        DoFlick();
    }
}
