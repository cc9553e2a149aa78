/*
 * Idle animation that spins the object through full turns on the chosen local axes, restarting
 * from zero after each turn for a constant-speed rotation.
 */
using UnityEngine;
using DG.Tweening;
public class RotateIdleBehaviour : IdleBehaviour
{
    [SerializeField]
    private float m_duration = 1;

    [SerializeField]
    private bool m_isRotateX = true;
    [SerializeField]
    private bool m_isRotateY = true;
    [SerializeField]
    private bool m_isRotateZ = true;
    
    protected override void OnCalculate(Vector3 localPosition)
    {
        StartVector = Vector3.zero;
        Vector3 targetV = Vector3.zero;
        if (m_isRotateX) {
            targetV.x = 360;
        }
        if (m_isRotateY) {
            targetV.y = 360;
        }
        if (m_isRotateZ) {
            targetV.z = 360;
        }
        TargetVector = targetV;
    }

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        AnimateRotate();
    }

    void AnimateRotate() {
        transform.localEulerAngles = StartVector;
        // FastBeyond360 is needed because 0 and 360 are the same orientation, so a shortest-path
        // rotation would not move at all; resetting to StartVector first makes every turn start at
        // zero.
        transform.DOLocalRotate(TargetVector, m_duration, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetId(ANIMATION_KEY).OnComplete(AnimateRotate);
    }
}
