/*
 * Moves the object back and forth between its resting position and that position plus a serialized
 * offset. OnCalculate adds the offset to the base target, and OnStartAnimation runs a delayed yoyo
 * move. Init lets other code change the offset, ease and duration at runtime and restart the
 * swing.
 */
using DG.Tweening;
using UnityEngine;
public class IdleSwingingMoveBehaviour : IdleBehaviour
{
    [SerializeField]
    private float m_moveX;
    [SerializeField]
    private float m_moveY;
    [SerializeField]
    private float m_moveZ;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private float m_duration = 2;

    protected override void OnCalculate(Vector3 localPosition)
    {
        base.OnCalculate(localPosition);
        var target = TargetVector;
        target.x += this.m_moveX;
        target.y += this.m_moveY;
        target.z += this.m_moveZ;
        TargetVector = target;
    }

    public void Init(float moveX = 0, float moveY = 0, float moveZ = 0, Ease easeIn = Ease.InOutSine, float duration = 2)
    {
        // Stops the running swing before changing values. The offsets reach TargetVector only
        // through OnCalculate, which is not called here.
        DOTween.Kill(ANIMATION_KEY);
        m_moveX = moveX;
        m_moveY = moveY;
        m_moveZ = moveZ;
        m_easeIn = easeIn;
        m_duration = duration;
        if (gameObject.activeSelf)
        {
            OnStartAnimation();
        }
    }

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        // A zero offset leaves TargetVector equal to StartVector, so no tween is started.
        if (TargetVector != StartVector)
        {
            DOTween.Sequence().SetId(ANIMATION_KEY)
                       .AppendInterval(this.m_delay)
                       .Append(transform.DOLocalMove(TargetVector, m_duration).SetId(ANIMATION_KEY).SetEase(m_easeIn)
                                      .SetLoops(9999, LoopType.Yoyo).SetDelay(0f));
        }
    }
}
