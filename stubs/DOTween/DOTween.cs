// Replaces DOTween's (Demigiant) static DOTween class: makes sequences and free tweens, and kills,
// pauses, plays and completes tweens by id. It keeps the top-level tweens and advances them, in
// the order they were made, from a hidden behaviour's Update by Unity's Time.deltaTime (game time).
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        // Play heads this close before an end are taken as there, so that frame times that are
        // floats add up to the durations they are meant to reach.
        const double Slack = 1e-5;

        static readonly List<Tween> _tweens = new List<Tween>();
        static DOTweenComponent _runner;

        static DOTween()
        {
            // A new run of the Unity stand-in starts with no tweens and a new runner.
            Engine.Resetting += () =>
            {
                foreach (Tween tween in _tweens)
                    tween._killed = true;
                _tweens.Clear();
                _runner = null;
            };
        }

        /// <summary>Makes the runner that advances the tweens (also made on first use).</summary>
        public static void Init()
        {
            EnsureRunner();
        }

        /// <summary>A new empty sequence; it plays from the next update unless paused.</summary>
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>Tweens a float read by the getter (when the tween starts) to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return ShortcutExtensions.Float(null, () => getter(), v => setter(v), endValue, duration);
        }

        /// <summary>Tweens a float from startValue to endValue, handing each value to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return ShortcutExtensions.Float(null, () => startValue, v => setter(v), endValue, duration);
        }

        /// <summary>Kills the top-level tweens with this id, without OnComplete (unless complete is true,
        /// which completes them first). Returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in Matching(targetOrId))
            {
                if (tween._killed)
                    continue;
                if (complete)
                    CompleteTween(tween);
                KillTween(tween);
                count++;
            }
            return count;
        }

        /// <summary>Pauses the top-level tweens with this id where they are. Returns how many.</summary>
        public static int Pause(object targetOrId)
        {
            int count = 0;
            foreach (Tween tween in Matching(targetOrId))
            {
                if (tween._killed || !tween._playing)
                    continue;
                tween._playing = false;
                count++;
            }
            return count;
        }

        /// <summary>Resumes the paused top-level tweens with this id from where they stood. Returns how many.</summary>
        public static int Play(object targetOrId)
        {
            int count = 0;
            foreach (Tween tween in Matching(targetOrId))
            {
                if (tween._killed || tween._playing || tween.IsComplete)
                    continue;
                tween._playing = true;
                count++;
            }
            return count;
        }

        /// <summary>Sends the top-level tweens with this id to their end values at once and runs their
        /// OnComplete (not OnStepComplete, nor the callbacks inside sequences); auto-kill ones are then
        /// killed. Returns how many.</summary>
        public static int Complete(object targetOrId)
        {
            int count = 0;
            foreach (Tween tween in Matching(targetOrId))
            {
                if (!tween._killed && CompleteTween(tween))
                    count++;
            }
            return count;
        }

        #region Runner side

        internal static void Add(Tween tween)
        {
            EnsureRunner();
            _tweens.Add(tween);
        }

        // A tween put into a sequence is no longer top-level.
        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        internal static void KillTween(Tween tween)
        {
            if (tween._killed)
                return;
            tween._killed = true;
            tween._version++;
            _tweens.Remove(tween);
        }

        /// <summary>Advances every playing top-level tween by dt seconds. Tweens made meanwhile (in a
        /// callback) start with the next update.</summary>
        internal static void Update(float dt)
        {
            if (_tweens.Count == 0)
                return;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween._killed || !tween._playing || tween._parent != null)
                    continue;
                double to = tween._position + dt;
                if (!tween._started && to < tween._delay && tween._delay - to < Slack)
                    to = tween._delay;
                else if (tween._started && to < tween.Span && tween.Span - to < Slack)
                    to = tween.Span;
                tween.GoTo(to, true);
                if (!tween._killed && tween._autoKill && tween.IsComplete)
                    KillTween(tween);
            }
        }

        static bool CompleteTween(Tween tween)
        {
            if (tween.IsComplete)
                return false;
            tween._version++;
            tween.GoTo(double.MaxValue, false);
            if (tween._killed)
                return false;
            if (tween._onComplete != null)
                tween._onComplete();
            if (!tween._killed && tween._autoKill)
                KillTween(tween);
            return true;
        }

        static List<Tween> Matching(object id)
        {
            var found = new List<Tween>();
            if (id == null)
                return found;
            foreach (Tween tween in _tweens)
            {
                if (id.Equals(tween._id))
                    found.Add(tween);
            }
            return found;
        }

        static void EnsureRunner()
        {
            if (_runner != null)
                return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<DOTweenComponent>();
        }

        #endregion
    }
}
