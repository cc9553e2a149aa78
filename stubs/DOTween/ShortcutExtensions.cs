// Replaces DOTween's (Demigiant) shortcut extensions (ShortcutExtensions and the UI module): the DO*
// methods the game calls on Transform, Material, SpriteRenderer, Graphic (Image, TextMeshProUGUI),
// CanvasGroup, Light and Camera. Each returns a tween that reads its start when it starts.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        #region Transform position

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.x, x => { Vector3 p = target.position; p.x = x; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.y, y => { Vector3 p = target.position; p.y = y; target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.position.z, z => { Vector3 p = target.position; p.z = z; target.position = p; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return Float(target, () => target.localPosition.z, z => { Vector3 p = target.localPosition; p.z = z; target.localPosition = p; }, endValue, duration);
        }

        /// <summary>Moves to endValue (world) while hopping numJumps times jumpPower high (world up).</summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        /// <summary>Moves to endValue (local) while hopping numJumps times jumpPower high (local up).</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping);
        }

        /// <summary>Kicks the local position by punch and lets it swing back like a spring, 'vibrato'
        /// swings that fade to nothing; elasticity (0..1) is how far it swings past the start.</summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity, bool snapping)
        {
            Vector3 start = Vector3.zero;
            int swings = Math.Max(1, vibrato);
            return new Tweener(target, duration,
                () => start = target.localPosition,
                e => target.localPosition = Snap(start + punch * Punch(e, swings, elasticity), snapping),
                null);
        }

        /// <summary>Shakes the local position by random offsets up to strength that fade to nothing,
        /// ending where it began.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness = 90, bool snapping = false)
        {
            return ShakePosition(target, target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping);
        }

        /// <summary>Moves by byValue (world), adding to whatever other tweens do to the position meanwhile.</summary>
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Blendable(target, v => target.position += v, byValue, duration);
        }

        /// <summary>Moves by byValue (local), adding to whatever other tweens do to the position meanwhile.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
        {
            return Blendable(target, v => target.localPosition += v, byValue, duration);
        }

        #endregion

        #region Transform rotation and scale

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, () => endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, () => endValue, duration, mode);
        }

        /// <summary>Turns the forward axis towards the world point (as it is when the tween starts), world up kept up.</summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            return Rotate(target, false, () =>
            {
                Vector3 direction = towards - target.position;
                return direction == Vector3.zero ? target.eulerAngles : Quaternion.LookRotation(direction).eulerAngles;
            }, duration, RotateMode.Fast);
        }

        /// <summary>Shakes the local rotation by random angles up to strength (degrees) that fade to
        /// nothing, ending where it began.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness = 90)
        {
            Quaternion start = Quaternion.identity;
            Func<float, Vector3> offset = null;
            return new Tweener(target, duration,
                () =>
                {
                    start = target.localRotation;
                    offset = Shake(duration, new Vector3(strength, strength, strength), vibrato, randomness);
                },
                e => target.localRotation = start * Quaternion.Euler(offset(e)),
                null);
        }

        /// <summary>Turns by byValue (Euler angles, local axes), adding to whatever other tweens do to the rotation meanwhile.</summary>
        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            return Blendable(target, v => target.localRotation = target.localRotation * Quaternion.Euler(v), byValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        #endregion

        #region Colours and other values

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the alpha of the material's color.</summary>
        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>For Image and TextMeshProUGUI (both Graphics).</summary>
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>For Image and TextMeshProUGUI (both Graphics).</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
        {
            return Float(target, () => target.intensity, i => target.intensity = i, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Float(target, () => target.orthographicSize, s => target.orthographicSize = s, endValue, duration);
        }

        /// <summary>Shakes the camera's local position by random offsets up to strength (per axis)
        /// that fade to nothing, ending where it began.</summary>
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato, float randomness)
        {
            return ShakePosition(target, target.transform, duration, strength, vibrato, randomness, false);
        }

        #endregion

        #region Building blocks

        // Also DOTween.To's (target null).
        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => start = get(),
                e => set(start + (endValue - start) * e),
                () => Math.Abs(endValue - start));
        }

        static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration,
                () => start = get(),
                e => set(start + (endValue - start) * e),
                () => (endValue - start).magnitude);
        }

        static Tweener ColorTo(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(target, duration,
                () => start = get(),
                e => set(start + (endValue - start) * e),
                null);
        }

        // Only the alpha moves; the colour is read afresh each time, so a DOColor running beside it keeps its part.
        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration,
                () => start = get().a,
                e =>
                {
                    Color c = get();
                    c.a = start + (endValue - start) * e;
                    set(c);
                },
                null);
        }

        static Tweener Rotate(Transform target, bool local, Func<Vector3> endValue, float duration, RotateMode mode)
        {
            var options = new QuaternionOptions { rotateMode = mode };
            Quaternion start = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration,
                () =>
                {
                    start = local ? target.localRotation : target.rotation;
                    startEuler = start.eulerAngles;
                    change = options.Change(startEuler, endValue());
                },
                e =>
                {
                    Quaternion rotation = options.Evaluate(start, startEuler, change, e);
                    if (local)
                        target.localRotation = rotation;
                    else
                        target.rotation = rotation;
                },
                null);
        }

        // The path goes straight (by the ease) to the end; each jump adds a parabola of jumpPower up.
        static Tweener Jump(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            Vector3 start = Vector3.zero;
            int jumps = Math.Max(1, numJumps);
            return new Tweener(target, duration,
                () => start = get(),
                e =>
                {
                    Vector3 p = start + (endValue - start) * e;
                    float k = Math.Min(Math.Max(e, 0f), 1f) * jumps;
                    float u = k - (float)Math.Floor(k);
                    p.y += jumpPower * 4f * u * (1f - u);
                    set(Snap(p, snapping));
                },
                null);
        }

        // Adds the part of byValue reached since the last step, so several of these (and other
        // tweens) on one transform add up.
        static Tweener Blendable(Transform target, Action<Vector3> add, Vector3 byValue, float duration)
        {
            Vector3 applied = Vector3.zero;
            return new Tweener(target, duration,
                () => applied = Vector3.zero,
                e =>
                {
                    Vector3 now = byValue * e;
                    add(now - applied);
                    applied = now;
                },
                null);
        }

        static Tweener ShakePosition(UnityEngine.Object target, Transform transform, float duration, Vector3 strength, int vibrato, float randomness, bool snapping)
        {
            Vector3 start = Vector3.zero;
            Func<float, Vector3> offset = null;
            return new Tweener(target, duration,
                () =>
                {
                    start = transform.localPosition;
                    offset = Shake(duration, strength, vibrato, randomness);
                },
                e => transform.localPosition = Snap(start + offset(e), snapping),
                null);
        }

        // A punch: vibrato peaks one after the other, each smaller by the same step, every other one
        // on the far side (scaled by elasticity), then back to 0; straight lines between them.
        static float Punch(float e, int swings, float elasticity)
        {
            if (e <= 0f || e >= 1f)
                return 0f;
            float x = e * (swings + 1);
            int i = (int)x;
            float before = PunchPeak(i - 1, swings, elasticity);
            return before + (PunchPeak(i, swings, elasticity) - before) * (x - i);
        }

        static float PunchPeak(int k, int swings, float elasticity)
        {
            if (k < 0 || k >= swings)
                return 0f;
            float size = 1f - k / (float)swings;
            return k % 2 == 0 ? size : -size * elasticity;
        }

        // A shake: vibrato points a second, each a random direction that turns away from the last one
        // (randomness 0: straight back, 180: anywhere), scaled per axis by strength and fading to
        // nothing at the end; straight lines between them. Returns the offset at each eased part.
        static Func<float, Vector3> Shake(float duration, Vector3 strength, int vibrato, float randomness)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[count];
            Vector3 direction = Vector3.zero;
            float spread = Math.Min(Math.Max(randomness / 180f, 0f), 1f);
            for (int i = 0; i < count - 1; i++)
            {
                Vector3 random = RandomDirection();
                direction = i == 0 ? random : Vector3.Lerp(-direction, random, spread);
                if (direction.sqrMagnitude < 1e-6f)
                    direction = random;
                direction = direction.normalized;
                float fade = 1f - i / (float)(count - 1);
                points[i] = Vector3.Scale(direction, strength) * fade;
            }
            return e =>
            {
                float x = Math.Min(Math.Max(e, 0f), 1f) * count;
                int i = Math.Min((int)x, count - 1);
                Vector3 before = i == 0 ? Vector3.zero : points[i - 1];
                return before + (points[i] - before) * (x - i);
            };
        }

        static Vector3 RandomDirection()
        {
            var v = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            return v.sqrMagnitude < 1e-6f ? Vector3.up : v.normalized;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        #endregion
    }
}
