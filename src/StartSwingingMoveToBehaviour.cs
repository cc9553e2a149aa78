/*
 * Start animation that moves the object into place from where another transform sits. OnCalculate
 * moves the object to that start point and records its original local position as the target.
 * Playing tweens it back to the target and then dispatches EndShowSignal, and HideAnimationMoveTo
 * can send it back to the start.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using Assets.Scripts.Framework.Signals;

public class StartSwingingMoveToBehaviour : StartBehaviour
{
    [SerializeField]
    private Transform m_transformFrom;
    [SerializeField]
    private float m_delay;
    [SerializeField]
    private float m_hideDelay;
    [SerializeField]
    private Ease m_easeIn = Ease.InOutSine;
    [SerializeField]
    private Ease m_easeOut = Ease.InOutSine;
    [SerializeField]
    private float m_duration = 2f;
    [SerializeField]
    private bool m_isHideEnable = true;
    
    protected override void OnPreCalculate()
    {
        base.OnCalculate();
    }

    protected override void OnCalculate()
    {
        base.OnCalculate();
        // The source's position, relative to this transform, is added to the current local
        // position to give the start point.
        StartPosition = transform.InverseTransformPoint(m_transformFrom.position) + transform.localPosition;
        TargetPosition = transform.localPosition;
        transform.localPosition = StartPosition;
    }

    protected override Tween OnPlayAnimation()
    {
        base.OnPlayAnimation();
        // The move waits m_delay and then lasts m_duration + m_delay: with 0.5 and 2 it runs from
        // 0.5 s to 3 s.
        return DOTween.Sequence().AppendInterval(m_delay).Append(transform.DOLocalMove(TargetPosition, m_duration + m_delay).SetEase(m_easeIn).OnComplete(delegate() {
            EndShowSignal.Dispatch();
        }));
    }

    public override void HideAnimationMoveTo()
    {
        if (m_isHideEnable)
        {
            DOTween.Sequence().AppendInterval(m_hideDelay).SetSpeedBased().SetEase(m_easeOut).Append(transform.DOLocalMove(StartPosition, m_duration)).SetAutoKill();
        }
    }
}
