/*
 * Spins the object continuously around the enabled axes. OnCalculate ignores the given position
 * and sets a 0 to 360 degree range for each chosen axis. AnimateRotate snaps the rotation back to
 * zero, tweens one full turn linearly and calls itself again on completion.
 */
using DG.Tweening;
using UnityEngine;
public class IdleRotateBehaviour : IdleBehaviour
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
        Vector3 targetAngles = Vector3.zero;
        if (m_isRotateX)
        {
            targetAngles.x = 360;
        }
        if (m_isRotateY)
        {
            targetAngles.y = 360;
        }
        if (m_isRotateZ)
        {
            targetAngles.z = 360;
        }
        TargetVector = targetAngles;
    }

    protected override void OnStartAnimation()
    {
        base.OnStartAnimation();
        AnimateRotate();
    }

    private void AnimateRotate()
    {
        transform.localEulerAngles = StartVector;
        // FastBeyond360 treats 360 as a full turn instead of taking the shortest path to the equal
        // angle 0.
        transform.DOLocalRotate(TargetVector, m_duration, RotateMode.FastBeyond360).SetId(ANIMATION_KEY).SetEase(Ease.Linear).OnComplete(AnimateRotate);
    }
}
