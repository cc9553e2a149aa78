/*
 * Pulses the object's scale from its captured scale to _targetScale and back, optionally fading a
 * CanvasGroup in at the start and out near the end of each cycle. OnCalculate records the starting
 * scale and the moment the end fade begins. AnimateScale kills earlier tweens, resets scale and
 * alpha, and starts the fades and the two-half scale sequence. It calls itself from that
 * sequence's last callback, so each cycle restarts from the same state.
 */
using DG.Tweening;
using UnityEngine;
public class IdleScaleBehaviour : IdleBehaviour
{
    [SerializeField]
    private bool _withStartFade;
    [SerializeField]
    private bool _withEndFade;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    private float _startFadeEndTime;
    [SerializeField]
    private float m_duration = 1;
    [SerializeField]
    private Vector3 _targetScale = Vector3.zero;
    [SerializeField]
    private Ease _ease = Ease.Linear;
    [SerializeField]
    private float _fadeTime = .2f;
    private Vector3 _startScale = Vector3.zero;

    protected override void OnCalculate(Vector3 localPosition)
    {
        StartVector = transform.localPosition;
        _startScale = transform.localScale;

        if (this._withStartFade)
        {
            _canvasGroup.alpha = 0;
        }
        else if (this._withEndFade)
        {
            _canvasGroup.alpha = 1;

        }

        if (this._withEndFade)
        {
            // The end fade is timed to finish as the cycle does: with m_duration 1 and _fadeTime
            // 0.2, it begins at 0.8 seconds.
            this._startFadeEndTime = m_duration - _fadeTime;
        }
    }


    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        AnimateScale();
    }

    private void AnimateScale()
    {

        // Kills every tween under the key, including any fade still running, so repeated calls
        // from each cycle or from OnEnable do not stack tweens.
        DOTween.Kill(ANIMATION_KEY);
        transform.localScale = _startScale;

        if (this._withStartFade)
        {
            _canvasGroup.alpha = 0;
            _canvasGroup.DOFade(1, _fadeTime).SetId(ANIMATION_KEY);
        }
        else if (this._withEndFade)
        {
            _canvasGroup.alpha = 1;

        }

        if (this._withEndFade)
        {

            DOTween.Sequence().SetId(ANIMATION_KEY)
            .AppendInterval(_startFadeEndTime)
            .Append(_canvasGroup.DOFade(0, _fadeTime));
        }

        DOTween.Sequence().SetId(ANIMATION_KEY)
        .Append(
        transform.DOScale(_targetScale, m_duration / 2).SetEase(this._ease))
        .Append(
        transform.DOScale(_startScale, m_duration / 2)
        .SetEase(this._ease))
        .AppendCallback(AnimateScale);

    }
}
