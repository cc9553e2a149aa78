/*
 * Start animation that pops the object from m_startScale up to m_targetScale after m_delay, then
 * settles it at m_endScale.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class ScaleBubbleBehaviour : StartBehaviour
{
    [SerializeField]
    private float m_startScale;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_targetScale = 1.2f;
    [SerializeField]
    private float m_endScale = 0.6f;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;

    [SerializeField]
    private float m_duration = 0.5f;

    protected override Tween OnPlayAnimation()
    {
        if (m_targetScale != m_startScale)
        {
            transform.localScale = Vector3.one * m_startScale;
            // The grow step takes 30% of m_duration and the shrink step 70%: with 0.5 that is 0.15
            // s then 0.35 s. When the target equals the start, null is returned and the scale is
            // left alone.
            return DOTween.Sequence()
            .SetEase(m_easeIn).SetId(ANIMATION_KEY)
            .AppendInterval(m_delay)
            .Append(transform.DOScale(m_targetScale, m_duration * 0.3f))
            .Append(transform.DOScale(m_endScale, m_duration * 0.7f));
        }
        return null;
    }
}
