// Replaces DOTween's (Demigiant) Tween: the base of Tweener and Sequence. It keeps the settings the
// game gives (id, ease, loops, delay, speed base, auto kill, callbacks) and a play head that runs
// along the delay and then loops x duration, driven in game time by the DOTween runner (top-level
// tweens) or by the sequence that holds it (nested tweens).
using System;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object _id;
        internal Ease _ease;
        internal AnimationCurve _curve;
        internal float _overshoot;
        internal int _loops = 1;
        internal LoopType _loopType = LoopType.Restart;
        internal float _delay;
        internal bool _speedBased;
        internal bool _autoKill = true;
        internal TweenCallback _onComplete;
        internal TweenCallback _onStepComplete;

        internal Sequence _parent;
        internal bool _playing = true;
        internal bool _killed;
        internal bool _started;
        // Length of one loop, in seconds.
        internal double _duration;
        // The play head, on 0..Span.
        internal double _position;
        // Bumped by Kill and Complete, so an update they interrupt from inside a callback stops.
        internal int _version;

        internal Tween(Ease ease, float duration)
        {
            _ease = ease;
            _overshoot = EaseManager.DefaultOvershootOf(ease);
            _duration = Math.Max(0f, duration);
            // Top-level (run by DOTween) until a sequence takes it.
            DOTween.Add(this);
        }

        internal double Span
        {
            get { return _delay + _duration * _loops; }
        }

        internal Tween Root
        {
            get { return _parent == null ? this : _parent.Root; }
        }

        internal bool IsComplete
        {
            get { return _started && _position >= Span; }
        }

        /// <summary>Takes the start values: called once, when the play head first passes the delay.</summary>
        internal abstract void Startup();

        /// <summary>Shows the given loop at the given position in it (0..duration).</summary>
        internal abstract void Render(int loop, double position, bool callbacks);

        internal bool Aborted(int version)
        {
            Tween root = Root;
            return root._killed || root._version != version;
        }

        /// <summary>
        /// Moves the play head to 'to' (clamped to 0..Span). Going forwards it plays the loops on the
        /// way, with OnStepComplete at each loop end and OnComplete on reaching the end (when
        /// 'callbacks'); going backwards (a parent rewinding or playing backwards) it only shows.
        /// Stops at once if a callback kills or completes the top-level tween.
        /// </summary>
        internal void GoTo(double to, bool callbacks)
        {
            int version = Root._version;
            bool starting = false;
            if (!_started)
            {
                if (to < _delay)
                {
                    _position = Math.Max(0, to);
                    return;
                }
                _started = true;
                starting = true;
                Startup();
                if (Aborted(version))
                    return;
            }

            double span = Span;
            to = Math.Min(Math.Max(to, 0), span);
            double from = _position;
            if (to == from && !starting)
                return;
            _position = to;

            int endLoop;
            double endPos;
            Locate(to - _delay, out endLoop, out endPos);
            if (to < from || !callbacks)
            {
                Render(endLoop, endPos, callbacks);
                return;
            }

            int loop;
            double ignored;
            Locate(from - _delay, out loop, out ignored);
            for (; loop < endLoop; loop++)
            {
                Render(loop, _duration, true);
                if (Aborted(version))
                    return;
                if (_onStepComplete != null)
                {
                    _onStepComplete();
                    if (Aborted(version))
                        return;
                }
            }
            Render(endLoop, endPos, true);
            if (Aborted(version) || to < span || (from >= span && !starting))
                return;
            if (_onStepComplete != null)
            {
                _onStepComplete();
                if (Aborted(version))
                    return;
            }
            if (_onComplete != null)
                _onComplete();
        }

        // The loop and the position in it at time t after the delay. A time on a loop boundary is
        // the start of the next loop, except at the very end.
        void Locate(double t, out int loop, out double position)
        {
            if (_duration <= 0)
            {
                loop = _loops - 1;
                position = 0;
                return;
            }
            if (t <= 0)
            {
                loop = 0;
                position = 0;
                return;
            }
            double count = Math.Floor(t / _duration);
            if (count >= _loops)
            {
                loop = _loops - 1;
                position = _duration;
                return;
            }
            loop = (int)count;
            position = Math.Min(t - count * _duration, _duration);
        }

        /// <summary>The eased part (0..1, or beyond for Back and Elastic) of the loop shown at the position.</summary>
        internal float Progress(int loop, double position)
        {
            double t = _duration > 0 ? position / _duration : 1;
            if (_loopType == LoopType.Yoyo && loop % 2 == 1)
                t = 1 - t;
            return EaseManager.Evaluate(_ease, _curve, (float)t, _overshoot);
        }
    }
}
