/*
 * Loops a breathing scale and a side-to-side tilt on the object while it is enabled. Awake derives
 * both targets from the starting transform. OnEnable resets the object to the start and runs yoyo
 * sequences under one id, and OnDisable kills them.
 */
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Core;

public class SwingingBehaviour : MonoBehaviour
{
    private Vector3 m_startScale, m_targetScale;
    private Vector3 m_startRotation, m_targetRotation;

    [SerializeField]
    private float m_rateX = 0.9f, m_rateY = 1.2f;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private float m_rotate = -10;

    [SerializeField]
    private float m_duration = 2f;

    private object ANIMATION_KEY = UniqueAnimationId.Get();

    private void Awake()
    {
        // Only x and y take the rates; the z scale keeps its start value through the loop.
        m_startScale = transform.localScale;
        m_targetScale = m_startScale;
        m_targetScale.x *= m_rateX;
        m_targetScale.y *= m_rateY;
        m_startRotation = transform.eulerAngles;
        // The tilt is centred on the start angle: an m_rotate of -10 raises the start z by 5 and
        // puts the target 5 below the original.
        m_startRotation.z -= m_rotate / 2f;
        m_targetRotation = m_startRotation;
        m_targetRotation.z += m_rotate;
    }

    private void OnEnable()
    {
        // Each part runs only if its rates or angle actually change something, so rates of 1 or a
        // rotate of 0 skip that part.
        if (m_targetScale != m_startScale)
        {
            // The scale is reset on each enable, so the pulse keeps its range.
            transform.localScale = m_startScale;
            DOTween.Sequence().SetEase(m_easeIn).SetId(ANIMATION_KEY)
                .Append(transform.DOScale(m_targetScale, m_duration))
                .SetLoops(9999, LoopType.Yoyo);
        }
        if (m_targetRotation != m_startRotation)
        {
            transform.localRotation = Quaternion.Euler(m_startRotation);
            DOTween.Sequence().SetEase(m_easeIn).SetId(ANIMATION_KEY)
                .Append(transform.DOLocalRotate(m_targetRotation, m_duration))
                .SetLoops(9999, LoopType.Yoyo);
        }
    }

    private void OnDisable()
    {
        DOTween.Kill(ANIMATION_KEY);
    }
}
