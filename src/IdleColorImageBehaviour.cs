/*
 * Image idle loop that tweens the image's color to m_endColor and back to the serialized
 * m_startColor, each half taking m_duration / 2. The sequence repeats for 999 loops under
 * ANIMATION_KEY, so the base OnDisable can stop it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class IdleColorImageBehaviour : IdleBehaviour
{
    [SerializeField]
    private Image m_image;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private Color m_startColor = Color.white;
    [SerializeField]
    private Color m_endColor = Color.white;
    [SerializeField]
    private float m_duration = 1f;

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        Animate();
    }

    private void Animate()
    {
        DOTween.Sequence().SetId(ANIMATION_KEY).SetEase(m_easeIn)
        .Append(m_image.DOColor(m_endColor, m_duration / 2))
        .Append(m_image.DOColor(m_startColor, m_duration / 2)).SetLoops(999);
    }
}
