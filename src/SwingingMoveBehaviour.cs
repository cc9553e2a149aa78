/*
 * Moves the object back and forth between a start point and a point shifted by three per-axis
 * amounts, using DOTween. OnCalculate adds the offsets to the TargetVector the base computes.
 * OnStartAnimation then builds a looping yoyo tween toward that target. Init kills any tween
 * tagged ANIMATION_KEY, stores new values, and restarts only while the object is active.
 */
using DG.Tweening;
using UnityEngine;

public class SwingingMoveBehaviour : IdleBehaviour
{
    [SerializeField] private float m_moveX = 0f;
    [SerializeField] private float m_moveY = 0f;
    [SerializeField] private float m_moveZ = 0f;
    [SerializeField] private Ease m_ease = Ease.Linear;
    [SerializeField] private float m_duration = 2f;
    [SerializeField] private float m_delay;

    protected override void OnCalculate(Vector3 localPosition)
    {
        base.OnCalculate(localPosition);
        Vector3 target = this.TargetVector;
        target.x += m_moveX;
        target.y += m_moveY;
        target.z += m_moveZ;
        this.TargetVector = target;
    }

    public void Init(float moveX = 0.0f, float moveY = 0.0f, float moveZ = 0.0f, Ease easeIn = Ease.InOutSine,
        float duration = 2f)
    {
        // Killing by id first stops the previous loop, so two sequences do not drive the position
        // at once.
        DOTween.Kill(ANIMATION_KEY);
        m_moveX = moveX;
        m_moveY = moveY;
        m_moveZ = moveZ;
        m_ease = easeIn;
        m_duration = duration;
        if (this.gameObject.activeSelf)
            this.OnStartAnimation();
    }

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        // No tween is built when target and start coincide, for example when the offsets are zero
        // and the base adds none.
        if (this.TargetVector != this.StartVector)
        {
            // The delay is an interval in the sequence, and SetDelay(0) keeps the inner move from
            // adding its own; Yoyo loops go there and back, so one full swing lasts two durations.
            DOTween.Sequence().AppendInterval(m_delay).SetId(ANIMATION_KEY)
                .Append(this.transform.DOLocalMove(this.TargetVector, m_duration).SetEase(m_ease).SetId(ANIMATION_KEY)
                    .SetLoops(9999, LoopType.Yoyo)
                    .SetDelay(0));
        }
    }
}
