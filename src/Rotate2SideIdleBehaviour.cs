/*
 * Idle animation that swings the object back and forth around its current local rotation.
 * OnCalculate places the two end angles half the configured span to either side. Two methods then
 * tween between them, each starting the other when it finishes, until OnDisable kills the id.
 */
using UnityEngine;
using DG.Tweening;

public class Rotate2SideIdleBehaviour : IdleBehaviour
{
    [SerializeField]
    private int m_xAngle;
    [SerializeField]
    private int m_yAngle;
    [SerializeField]
    private int m_zAngle;

    [SerializeField]
    private Ease m_ease = Ease.Linear;

    [SerializeField]
    private float m_duration = 1;

    protected override void OnDisable()
    {
        DOTween.Kill(ANIMATION_KEY);
    }

    protected override void OnCalculate(Vector3 localPosition)
    {
        var fromAngle = transform.localEulerAngles;
        // Example: an m_yAngle of 40 with a current y of 10 gives end angles of -10 and 30.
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

    void AnimateRotate() {
        Animate1();
    }
    void Animate1() {
        transform.DOLocalRotate(TargetVector, m_duration).SetId(ANIMATION_KEY).SetEase(m_ease).OnComplete(Animate2);
    }
    void Animate2() {
        transform.DOLocalRotate(StartVector, m_duration).SetId(ANIMATION_KEY).SetEase(m_ease).OnComplete(Animate1);
    }
}
