/*
 * Rocks the object back and forth around its current local rotation. OnCalculate turns the
 * serialized angles into a swing centered on the rotation at that moment. Animate1 and Animate2
 * chain into each other through OnComplete, rotating to TargetVector and then back to StartVector
 * for as long as the tweens are alive.
 */
using DG.Tweening;
using UnityEngine;
public class IdleRotate2SideBehaviour : IdleBehaviour
{
    [SerializeField]
    private int m_xAngle = 0;
    [SerializeField]
    private int m_yAngle = 0;
    [SerializeField]
    private int m_zAngle = 0;
    [SerializeField]
    private Ease m_ease = Ease.Linear;
    [SerializeField]
    private float m_duration = 1;

    protected override void OnCalculate(Vector3 localPosition)
    {
        var fromAngle = transform.localEulerAngles;

        // Half the swing goes on each side: with m_zAngle 20 and a current z of 0, StartVector.z
        // is -10 and TargetVector.z is 10.
        fromAngle.x -= m_xAngle / 2f;
        fromAngle.y -= m_yAngle / 2f;
        fromAngle.z -= m_zAngle / 2f;

        StartVector = fromAngle;

        var toAngle = transform.localEulerAngles;

        toAngle.x += m_xAngle / 2f;
        toAngle.y += m_yAngle / 2f;
        toAngle.z += m_zAngle / 2f;
        TargetVector = toAngle;
    }

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        AnimateRotate();
    }

    private void AnimateRotate()
    {
        Animate1();
    }

    private void Animate1()
    {
        transform.DOLocalRotate(TargetVector, m_duration).SetId(ANIMATION_KEY).SetEase(m_ease).OnComplete(Animate2);
    }

    private void Animate2()
    {
        transform.DOLocalRotate(StartVector, m_duration).SetId(ANIMATION_KEY).SetEase(m_ease).OnComplete(Animate1);
    }
}
