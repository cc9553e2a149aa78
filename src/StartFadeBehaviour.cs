/*
 * Fade-in intro. OnPlayAnimation resets the position through the base class, then returns a
 * sequence that sets the CanvasGroup alpha to 0 instantly, waits m_delay and fades to 1 over
 * m_duration with m_easeIn.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(CanvasGroup))]
public class StartFadeBehaviour : StartBehaviour
{
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private float m_duration = .5f;
    protected override Tween OnPlayAnimation()
    {
        base.OnPlayAnimation();
        return DOTween.Sequence().SetEase(m_easeIn).SetId(ANIMATION_KEY)
            .Append(_canvasGroup.DOFade(0, 0))
            .AppendInterval(m_delay)
            .Append(_canvasGroup.DOFade(1, m_duration));
    }
}
