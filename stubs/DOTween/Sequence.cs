// Replaces DOTween's (Demigiant) Sequence: a time line of tweens and callbacks. Appended tweens
// follow each other, joined ones run beside the last one added, callbacks fire when the play head
// reaches their time. Loops and the ease apply to the whole time line; the tweens in it keep their
// own ease, loops, delay and OnComplete (which fires each time the sequence plays through them).
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            public double At;
            public Tween Tween;
            public TweenCallback Callback;
            // The pass (see _pass) in which the callback last fired.
            public int FiredPass = -1;
        }

        // In time order; entries at the same time in the order they were added.
        readonly List<Entry> _entries = new List<Entry>();
        // Where the last tween, interval or callback was put, for Join.
        double _lastAt;
        // The time line position shown (0..duration, after the sequence's ease).
        double _timeline;
        // The loop shown, and a count of the passes over the time line (one per loop shown).
        int _loop;
        int _pass;
        bool _passMoved;

        internal Sequence()
            : base(Ease.Linear, 0f)
        {
        }

        internal void Add(double at, Tween tween, TweenCallback callback)
        {
            var entry = new Entry { At = at, Tween = tween, Callback = callback };
            int index = _entries.Count;
            while (index > 0 && _entries[index - 1].At > at)
                index--;
            _entries.Insert(index, entry);
            _lastAt = at;
            double end = at;
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween._parent = this;
                end += tween.Span;
            }
            _duration = Math.Max(_duration, end);
        }

        internal void AddInterval(double interval)
        {
            _lastAt = _duration;
            _duration += Math.Max(0, interval);
        }

        internal double LastAt
        {
            get { return _lastAt; }
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, double position, bool callbacks)
        {
            if (loop != _loop)
            {
                // A Restart (or Incremental) loop plays the time line from its start again; Yoyo
                // turns round where it is.
                if (_loopType != LoopType.Yoyo && !Rewind())
                    return;
                _loop = loop;
                _pass++;
                _passMoved = false;
            }
            double target = Math.Min(Math.Max(Progress(loop, position) * _duration, 0), _duration);
            bool back = target < _timeline;
            if (Move(target, callbacks) && back && target <= 0)
            {
                // Back at the start (rewound by a parent, or the end of a Yoyo pass): the callbacks
                // may fire again.
                _pass++;
                _passMoved = false;
            }
        }

        // Moves the time line to 'to': the tweens on it in time order (backwards: in reverse), and
        // the callbacks crossed, each at most once per pass. False if a callback killed or completed
        // the top-level tween.
        bool Move(double to, bool callbacks)
        {
            int version = Root._version;
            double from = _timeline;
            bool fresh = !_passMoved;
            _passMoved = true;
            _timeline = to;
            bool forwards = to >= from;
            for (int n = 0; n < _entries.Count; n++)
            {
                Entry entry = _entries[forwards ? n : _entries.Count - 1 - n];
                if (entry.Tween != null)
                {
                    if (to >= entry.At || entry.Tween._started)
                        entry.Tween.GoTo(to - entry.At, callbacks);
                }
                else if (callbacks && entry.FiredPass != _pass && entry.Callback != null
                    && (forwards
                        ? entry.At <= to && (entry.At > from || fresh)
                        : entry.At >= to && entry.At < from))
                {
                    entry.FiredPass = _pass;
                    entry.Callback();
                }
                if (Aborted(version))
                    return false;
            }
            return true;
        }

        // Puts every tween that has started back at its start, last to first, without callbacks.
        bool Rewind()
        {
            int version = Root._version;
            for (int n = _entries.Count - 1; n >= 0; n--)
            {
                Tween tween = _entries[n].Tween;
                if (tween != null && tween._started)
                {
                    tween.GoTo(0, false);
                    if (Aborted(version))
                        return false;
                }
            }
            _timeline = 0;
            return true;
        }
    }
}
