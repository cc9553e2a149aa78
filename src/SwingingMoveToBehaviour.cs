/*
 * Slides the object in from another transform's location to where it was placed, and can slide it
 * back. OnCalculate saves the current local position as the target, computes a start from
 * m_transformFrom and jumps there. OnPlayAnimation tweens to the target and dispatches
 * EndShowSignal. HideAnimationMoveTo returns the object to the start unless hiding is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class SwingingMoveToBehaviour : StartBehaviour
{
    [SerializeField] private Transform m_transformFrom;
    [SerializeField] private Ease m_easeIn = Ease.InOutSine;
    [SerializeField] private Ease m_easeOut = Ease.InOutSine;
    [SerializeField] private float m_duration = 2f;

    [SerializeField] private float m_delay = 0f;
    [SerializeField] private float m_hideDelay = 0f;

    [SerializeField] private bool m_isHideEnable = true;

    protected override void OnPreCalculate()
    {
        base.OnCalculate();
    }
    
    protected override void OnCalculate()
    {
        base.OnCalculate();
        // The source point, expressed in this transform's own space and added to the current local
        // position, becomes the start.
        this.StartPosition = this.transform.InverseTransformPoint(m_transformFrom.position) + this.transform.localPosition;
        this.TargetPosition = this.transform.localPosition;
        // This must come after TargetPosition is saved, because it overwrites the position the
        // target was read from.
        this.transform.localPosition = this.StartPosition;
    }

    protected override Tween OnPlayAnimation()
    {
        base.OnPlayAnimation();

        // After an m_delay interval the move lasts m_duration plus m_delay, so with the defaults
        // of 2 and 0 it takes 2 seconds.
        return DOTween.Sequence().AppendInterval(m_delay).Append(this.transform
            .DOLocalMove(this.TargetPosition, m_duration + m_delay).SetEase(m_easeIn)
            .OnComplete(() =>
            {
                this.EndShowSignal.Dispatch();
            }));
    }

    public override void HideAnimationMoveTo()
    {
        if (!m_isHideEnable)
            return;
        
        DOTween.Sequence().SetEase(m_easeOut).SetSpeedBased().SetAutoKill().AppendInterval(m_hideDelay).Append(this.transform
            .DOLocalMove(this.StartPosition, m_duration));
    }
}
