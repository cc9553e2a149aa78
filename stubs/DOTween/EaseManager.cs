// Replaces DOTween's (Demigiant) ease evaluation: maps the elapsed part of a tween (0..1) to the
// part of its change to show, for every Ease, with the overshoot (Back), amplitude (Elastic) or
// flash count (Flash) the tween carries, or through an AnimationCurve.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public static class EaseManager
    {
        const float DefaultOvershoot = 1.70158f;

        /// <summary>The overshoot SetEase(ease) gives: the standard pull of Back, amplitude 1 for
        /// Elastic, one flash for Flash.</summary>
        internal static float DefaultOvershootOf(Ease ease)
        {
            switch (ease)
            {
                case Ease.InElastic:
                case Ease.OutElastic:
                case Ease.InOutElastic:
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return 1f;
                default:
                    return DefaultOvershoot;
            }
        }

        const float HalfPi = (float)(Math.PI / 2);
        const float TwoPi = (float)(Math.PI * 2);

        /// <summary>
        /// The eased value of t (0..1). Back and Elastic may leave 0..1 on the way; all but the
        /// even-count Flash end on 1. A curve is read over its own length (t times its last key time).
        /// </summary>
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return InPower(t, 2);
                case Ease.Unset:
                case Ease.OutQuad:
                    return OutPower(t, 2);
                case Ease.InOutQuad:
                    return InOutPower(t, 2);
                case Ease.InCubic:
                    return InPower(t, 3);
                case Ease.OutCubic:
                    return OutPower(t, 3);
                case Ease.InOutCubic:
                    return InOutPower(t, 3);
                case Ease.InQuart:
                    return InPower(t, 4);
                case Ease.OutQuart:
                    return OutPower(t, 4);
                case Ease.InOutQuart:
                    return InOutPower(t, 4);
                case Ease.InQuint:
                    return InPower(t, 5);
                case Ease.OutQuint:
                    return OutPower(t, 5);
                case Ease.InOutQuint:
                    return InOutPower(t, 5);
                case Ease.InExpo:
                    return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                        return t <= 0f ? 0f : 1f;
                    return t < 0.5f
                        ? 0.5f * (float)Math.Pow(2, 20 * t - 10)
                        : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
                case Ease.OutCirc:
                    return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? 0.5f * (1f - (float)Math.Sqrt(Math.Max(0f, 1f - 4 * t * t)))
                        : 0.5f * ((float)Math.Sqrt(Math.Max(0f, 1f - (2 * t - 2) * (2 * t - 2))) + 1f);
                case Ease.InElastic:
                case Ease.OutElastic:
                case Ease.InOutElastic:
                    return Elastic(ease, t, overshoot);
                case Ease.InBack:
                    return InBack(t, overshoot);
                case Ease.OutBack:
                    return 1f - InBack(1f - t, overshoot);
                case Ease.InOutBack:
                    // The usual InOutBack scales the overshoot by 1.525 so each half overshoots like InBack.
                    return t < 0.5f
                        ? 0.5f * InBack(2 * t, overshoot * 1.525f)
                        : 1f - 0.5f * InBack(2 - 2 * t, overshoot * 1.525f);
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2 * t)) : 0.5f * (1f + OutBounce(2 * t - 1));
                case Ease.Flash:
                case Ease.InFlash:
                case Ease.OutFlash:
                case Ease.InOutFlash:
                    return Flash(ease, t, overshoot);
                case Ease.INTERNAL_Zero:
                    return 1f;
                case Ease.INTERNAL_Custom:
                    if (curve == null || curve.length == 0)
                        return t;
                    return curve.Evaluate(t * curve[curve.length - 1].time);
                default:
                    return OutPower(t, 2);
            }
        }

        static float InPower(float t, int power)
        {
            return (float)Math.Pow(t, power);
        }

        static float OutPower(float t, int power)
        {
            return 1f - (float)Math.Pow(1f - t, power);
        }

        static float InOutPower(float t, int power)
        {
            return t < 0.5f ? 0.5f * InPower(2 * t, power) : 1f - 0.5f * InPower(2 - 2 * t, power);
        }

        // Pulls back by up to about 10% (overshoot 1.70158) before going on to the end.
        static float InBack(float t, float overshoot)
        {
            return t * t * ((overshoot + 1) * t - overshoot);
        }

        // A sine wave whose amplitude grows exponentially towards the end (In), dies away from the
        // start (Out), or both (InOut, over each half). The amplitude is the overshoot; below 1 it
        // is raised to 1, as the wave must still meet the end value. Period 0.3 (0.45 for InOut).
        static float Elastic(Ease ease, float t, float amplitude)
        {
            if (t <= 0f || t >= 1f)
                return t <= 0f ? 0f : 1f;
            float period = ease == Ease.InOutElastic ? 0.45f : 0.3f;
            float shift;
            if (amplitude < 1f)
            {
                amplitude = 1f;
                shift = period / 4;
            }
            else
            {
                shift = period / TwoPi * (float)Math.Asin(1f / amplitude);
            }
            if (ease == Ease.InElastic)
            {
                return -Wave(t - 1f, amplitude, period, shift);
            }
            if (ease == Ease.OutElastic)
            {
                return 1f - Wave(-t, amplitude, period, -shift);
            }
            float u = 2 * t - 1f;
            return u < 0f ? -0.5f * Wave(u, amplitude, period, shift) : 1f - 0.5f * Wave(-u, amplitude, period, -shift);
        }

        // amplitude * 2^(10u) * sin((u - shift) * 2pi / period), with u <= 0.
        static float Wave(float u, float amplitude, float period, float shift)
        {
            return amplitude * (float)Math.Pow(2, 10 * u) * (float)Math.Sin((u - shift) * TwoPi / period);
        }

        // Falls to the end and bounces back three times, each bounce lower.
        static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1 / d)
                return k * t * t;
            if (t < 2 / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }

        // Flashes between the start (0) and the end (1): the overshoot (rounded up) is the number of
        // flashes, each one stroke from one side to the other, so an odd count ends on the end value
        // and an even one on the start. In/Out/InOut shape each stroke.
        static float Flash(Ease ease, float t, float overshoot)
        {
            int count = Math.Max(1, (int)Math.Ceiling(overshoot));
            float x = Math.Min(Math.Max(t, 0f), 1f) * count;
            int stroke = Math.Min((int)x, count - 1);
            float u = x - stroke;
            float shaped = ease == Ease.InFlash ? InPower(u, 2)
                : ease == Ease.OutFlash ? OutPower(u, 2)
                : ease == Ease.InOutFlash ? InOutPower(u, 2)
                : u;
            return stroke % 2 == 0 ? shaped : 1f - shaped;
        }
    }
}
