/*
 * Shakes the object's position and rotation in two independent loops. Each enabled channel builds
 * a sequence of a delay followed by one shake, then rebuilds itself from OnStepComplete. The delay
 * therefore repeats before every shake, and the position and rotation loops drift apart when their
 * durations differ.
 */
using DG.Tweening;
using UnityEngine;
public class IdleShakeBehaviour : IdleBehaviour
{
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private bool m_isShakePosition = true;
    [SerializeField]
    private float m_strenghtPosition = 1;
    [SerializeField]
    private int m_vibratoPosition = 10;
    [SerializeField]
    private float m_durationPosition = 1;
    [SerializeField]
    private bool m_isShakeRotation = true;
    [SerializeField]
    private float m_strenghtRotation = 1;
    [SerializeField]
    private int m_vibratoRotation = 10;
    [SerializeField]
    private float m_durationRotation = 1;

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        if (this.m_isShakePosition)
        {
            AnimatePosition();
        }
        if (this.m_isShakeRotation)
        {
            AnimateRotation();
        }
    }

    private void AnimatePosition()
    {
        DOTween.Sequence().SetId(ANIMATION_KEY)
        .AppendInterval(m_delay)
        .Append(transform.DOShakePosition(m_durationPosition, m_strenghtPosition, m_vibratoPosition, 90, false))
        .OnStepComplete(AnimatePosition);
    }

    private void AnimateRotation()
    {
        DOTween.Sequence().SetId(ANIMATION_KEY)
        .AppendInterval(m_delay)
        .Append(transform.DOShakeRotation(m_durationRotation, m_strenghtRotation * 90, m_vibratoRotation, 90))
        .OnStepComplete(AnimateRotation);
    }
}
