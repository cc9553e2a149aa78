// Replaces DOTween's (Demigiant) Tweener: a tween of one value of one target from its start value
// (read when the tween starts, after its delay) to its end. What is read and written comes from
// the shortcut or DOTween.To that made it.
using System;

namespace DG.Tweening
{
    public sealed class Tweener : Tween
    {
        // Reads the start values.
        readonly Action _capture;
        // Writes the value at the eased part given (0 = start, 1 = end; n more per Incremental loop).
        readonly Action<float> _apply;
        // The length of the change, for speed-based tweens (null: the duration is kept as given).
        readonly Func<float> _distance;
        // The object written, or null for DOTween.To.
        readonly UnityEngine.Object _target;

        internal Tweener(UnityEngine.Object target, float duration, Action capture, Action<float> apply, Func<float> distance)
            : base(Ease.OutQuad, duration)
        {
            _target = target;
            _capture = capture;
            _apply = apply;
            _distance = distance;
        }

        internal override void Startup()
        {
            if (!Write(_ => _capture(), 0f))
                return;
            // Inside a sequence the sequence's timing rules, so the speed base is ignored there.
            if (_speedBased && _parent == null && _distance != null)
            {
                double speed = _duration;
                _duration = speed > 0 ? _distance() / speed : 0;
            }
        }

        internal override void Render(int loop, double position, bool callbacks)
        {
            float progress = Progress(loop, position);
            if (_loopType == LoopType.Incremental)
                progress += loop;
            Write(_apply, progress);
        }

        // Runs a read or write of the target (called with value; taking it as an argument keeps
        // the per-frame write free of a new closure). A target that was destroyed kills the tween
        // quietly (its top-level tween: the sequence it belongs to), as does a write that throws
        // because of it.
        bool Write(Action<float> action, float value)
        {
            if (TargetGone())
            {
                DOTween.KillTween(Root);
                return false;
            }
            try
            {
                action(value);
                return true;
            }
            catch (Exception) when (TargetGone())
            {
                DOTween.KillTween(Root);
                return false;
            }
        }

        bool TargetGone()
        {
            return !ReferenceEquals(_target, null) && _target == null;
        }
    }
}
