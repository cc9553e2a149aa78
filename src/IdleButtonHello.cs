/*
 * Button idle loop that pulses an image's color, punches the transform upward and wiggles its
 * rotation, all at the same time. OnStartAnimation records the image color, local position and
 * rotation, then builds three looping sequences under the shared ANIMATION_KEY. After the base
 * class kills the tweens, OnDisable puts those recorded values back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class IdleButtonHello : IdleBehaviour
{
    [SerializeField]
    private Image m_buttonImage;

    [SerializeField]
    private Color m_endColor = Color.white;
    [SerializeField]
    private float m_jumpPover = 10;
    [SerializeField]
    private float m_duration = 1f;
    private Color m_startColor = Color.white;
    private Quaternion m_startRotation;
    private Vector3 m_startPosition;
    private bool m_isCaptured;

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        // Captured on each start, so the color pulse returns to whatever color the image had
        // rather than to a serialized value.
        m_startColor = m_buttonImage.color;
        m_startPosition = transform.localPosition;
        m_startRotation = transform.localRotation;
        m_isCaptured = true;
        Animate();
    }

    private void Animate()
    {
        // Each half of the color pulse takes a quarter of m_duration, so with 1 second one full
        // in-and-out cycle lasts 0.5 seconds.
        var duration = m_duration / 4;
        DOTween.Sequence().SetId(ANIMATION_KEY)
                   .Append(m_buttonImage.DOColor(m_endColor, duration))
                   .Append(m_buttonImage.DOColor(m_startColor, duration)).SetLoops(999);
        DOTween.Sequence().SetId(ANIMATION_KEY).SetEase(Ease.OutBounce)
                   .Append(transform.DOPunchPosition(new Vector3(0, m_jumpPover, 0), m_duration, 5, 0f, false)).SetLoops(999);

        // With m_duration 1, rotateDuration is 0.3, giving swings of 0.12, 0.12 and 0.06 seconds
        // and then a 0.7 second pause, so one cycle lasts 1 second, like the punch.
        var rotateDuration = m_duration * 0.3f;
        DOTween.Sequence().SetId(ANIMATION_KEY)
        .Append(transform.DORotate(new Vector3(0, 0, -10), rotateDuration * 0.4f))
        .Append(transform.DORotate(new Vector3(0, 0, 10), rotateDuration * 0.4f))
        .Append(transform.DORotate(new Vector3(0, 0, 0), rotateDuration * 0.2f))
        .AppendInterval(m_duration * 0.7f).SetLoops(999);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Before the first start nothing was captured, so nothing is restored.
        if (!m_isCaptured)
            return;
        m_buttonImage.color = m_startColor;
        transform.localPosition = m_startPosition;
        transform.localRotation = m_startRotation;
    }
}
