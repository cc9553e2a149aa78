// Replaces DOTween's (Demigiant) TweenSettingsExtensions: the chained settings and callbacks of a
// tween (each returns the tween it was given) and the building of sequences.
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        #region Settings

        /// <summary>The id that DOTween.Kill, Pause, Play and Complete match with Equals (on top-level tweens).</summary>
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t._id = id;
            return t;
        }

        /// <summary>With the standard shape: Back pulls 1.70158 (about 10%), Elastic has amplitude 1, Flash flashes once.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t.SetEase(ease, EaseManager.DefaultOvershootOf(ease));
        }

        /// <summary>The overshoot is the pull of Back, the amplitude of Elastic, the flash count of Flash.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t._ease = ease;
            t._curve = null;
            t._overshoot = overshoot;
            return t;
        }

        /// <summary>Eases by the curve, read over its own length.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t._ease = Ease.INTERNAL_Custom;
            t._curve = animCurve;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t._loopType);
        }

        /// <summary>Plays the tween 'loops' times (-1: for ever).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t._loops = loops < 0 ? int.MaxValue : System.Math.Max(1, loops);
            t._loopType = loopType;
            return t;
        }

        /// <summary>Waits this long before starting (inside a sequence: extra time on its time line).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t._delay = System.Math.Max(0f, delay);
            return t;
        }

        /// <summary>The duration given becomes units per second (top-level tweeners only, as in DOTween).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            t._speedBased = isSpeedBased;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t._autoKill = autoKillOnCompletion;
            return t;
        }

        #endregion

        #region Callbacks

        /// <summary>Runs once after the last loop (replacing an earlier OnComplete); on a tween in a
        /// sequence, each time the sequence plays through it. Not run by Kill.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        /// <summary>Runs at the end of every loop.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onStepComplete = action;
            return t;
        }

        #endregion

        #region Sequences

        /// <summary>Puts the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(s._duration, t, null);
            return s;
        }

        /// <summary>Puts the tween at the time of the last tween, interval or callback added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.LastAt, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        /// <summary>Runs the callback when the sequence reaches its current end.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s._duration, null, callback);
            return s;
        }

        /// <summary>Runs the callback at the given time on the sequence's time line.</summary>
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.Add(System.Math.Max(0f, atPosition), null, callback);
            return s;
        }

        #endregion
    }
}
