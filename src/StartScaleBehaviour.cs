/*
 * Start animation that scales the object from _startScale up to one over m_duration, optionally
 * fading a CanvasGroup in at the start and out at the end. OnCalculate sets the initial scale and
 * alpha and works out when the end fade begins. OnPlayAnimation resets that same state, starts the
 * fades under ANIMATION_KEY and returns the scale tween.
 */
using DG.Tweening;
using UnityEngine;

public class StartScaleBehaviour : StartBehaviour
{
    [SerializeField]
    private bool _withStartFade;
    [SerializeField]
    private bool _withEndFade;
    [SerializeField]
    private CanvasGroup _canvasGroup;
    private float _startFadeEndTime;
    
    [SerializeField]
    private float m_duration = 1f;

    [SerializeField]
    private Vector3 _startScale = Vector3.zero;
    [SerializeField]
    private Ease _ease = Ease.Linear;
    [SerializeField]
    private float _fadeTime = 0.2f;

    protected override void OnCalculate()
    {
        transform.localScale = _startScale;
        if (_withStartFade)
        {
            _canvasGroup.alpha = 0f;
        }
        else
        {
            _canvasGroup.alpha = 1;
        }

        if (_withEndFade)
        {
            // Starting the fade _fadeTime before the end makes it finish together with the scale:
            // 1 - 0.2 = 0.8 s. The value is set only here, so playing relies on this method having
            // run.
            _startFadeEndTime = m_duration - _fadeTime;
        }
    }

    protected override Tween OnPlayAnimation()
    {
        DOTween.Kill(ANIMATION_KEY);

        transform.localScale = _startScale;
        if (_withStartFade)
        {
            _canvasGroup.alpha = 0f;
            _canvasGroup.DOFade(1f, _fadeTime).SetId(ANIMATION_KEY);
        }
        else
        {
            _canvasGroup.alpha = 1;
        }

        if (_withEndFade)
        {
            DOTween.Sequence().SetId(ANIMATION_KEY)
                .AppendInterval(_startFadeEndTime)
                .Append(_canvasGroup.DOFade(0, _fadeTime));
        }
        return transform.DOScale(Vector3.one, m_duration).SetId(ANIMATION_KEY).SetEase(_ease);
    }
}
