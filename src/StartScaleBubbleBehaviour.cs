/*
 * Start animation that resets the scale to m_startScale, waits m_delay, grows to m_targetScale in
 * 30% of m_duration and settles to m_endScale in the other 70%.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;

public class StartScaleBubbleBehaviour : StartBehaviour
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
        // When the start and target scales are equal, null is returned and the transform is left
        // untouched.
        if (m_targetScale != m_startScale)
        {
            transform.localScale = Vector3.one * m_startScale;
            return DOTween.Sequence()
                .SetEase(m_easeIn).SetId(ANIMATION_KEY)
                .AppendInterval(m_delay)
                .Append(transform.DOScale(m_targetScale, m_duration * 0.3f))
                .Append(transform.DOScale(m_endScale, m_duration * 0.7f));
        }
        return null;
    }
}
