/*
 * Idle animation that shakes the object's position, its rotation or both. Each one runs as its own
 * sequence that waits m_delay, shakes once and then starts itself again, so the two loops run
 * independently of each other.
 */
using UnityEngine;
using DG.Tweening;
public class ShakeIdleBehaviour : IdleBehaviour
{
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;

    [SerializeField]
    private bool m_isShakePosition = true;

    //Shake Position
    [SerializeField]
    private float m_strenghtPosition = 1;
    [SerializeField]
    private int m_vibratoPosition = 10;
    [SerializeField]
    private float m_durationPosition = 1;

    [SerializeField]
    private bool m_isShakeRotation = true;

    // Shake Rotation
    [SerializeField]
    private float m_strenghtRotation = 1;
    [SerializeField]
    private int m_vibratoRotation = 10;
    [SerializeField]
    private float m_durationRotation = 1;

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        if (m_isShakePosition) {
            AnimatePosition();
        }
        if (m_isShakeRotation) {
            AnimateRotation();
        }
    }

    void AnimatePosition()
    {
        // Each restart builds a fresh sequence under the same id, so killing ANIMATION_KEY ends
        // the loop.
        DOTween.Sequence().SetId(ANIMATION_KEY).AppendInterval(m_delay).Append(transform.DOShakePosition(m_durationPosition, m_strenghtPosition, m_vibratoPosition)).OnStepComplete(AnimatePosition);
    }

    void AnimateRotation()
    {
        // The strength is multiplied by 90, so the default of 1 shakes by up to 90 degrees.
        DOTween.Sequence().SetId(ANIMATION_KEY).AppendInterval(m_delay).Append(transform.DOShakeRotation(m_durationRotation, m_strenghtRotation * 90, m_vibratoRotation)).OnStepComplete(AnimateRotation);
    }

}
