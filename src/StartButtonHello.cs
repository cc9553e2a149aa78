/*
 * Intro for a button that pulses an image's color and wobbles its rotation. OnPlayAnimation
 * captures the image's current color, kills earlier tweens, resets the position and starts an
 * optional looping color pulse. It returns the rotation sequence to the base class, which tags it
 * and attaches the completion handling.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class StartButtonHello : StartBehaviour
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private Color m_endColor = Color.white;
    [SerializeField]
    private float m_jumpPover = 10;
    [SerializeField]
    private float m_angle = 10;
    [SerializeField]
    private float m_duration = 1;
    private Color m_startColor = Color.white;
    protected override void OnPreCalculate()
    {
        StartPosition = this.transform.localPosition;
    }

    protected override Tween OnPlayAnimation()
    {
        Debug.Log("StartButtonHello OnPlayAnimation ");
        if (m_image != null)
        {
            m_startColor = m_image.color;
        }
        DOTween.Kill(ANIMATION_KEY);
        transform.localPosition = StartPosition;
        // With m_duration 1, each color step lasts 0.25 seconds, and the rotation half-duration of
        // 0.5 gives swings of 0.2, 0.2 and 0.1 seconds.
        var duration = m_duration / 4;

        if (m_image != null)
        {
            DOTween.Sequence().SetId(ANIMATION_KEY)
                      .Append(m_image.DOColor(m_endColor, duration))
                      .Append(m_image.DOColor(m_startColor, duration)).SetLoops(999);
        }

        var rotateDuration = m_duration * 0.5f;
        // Looped 999 times, so the completion that dispatches EndShowSignal arrives only after all
        // the loops finish.
        return DOTween.Sequence().SetId(ANIMATION_KEY)
        .Append(transform.DORotate(new Vector3(0, 0, -m_angle), rotateDuration * 0.4f))
        .Append(transform.DORotate(new Vector3(0, 0, m_angle), rotateDuration * 0.4f))
        .Append(transform.DORotate(new Vector3(0, 0, 0), rotateDuration * 0.2f))
        .SetLoops(999);

    }
}
