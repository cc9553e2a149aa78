// Stands in for UnityEngine.AnimationCurve (Unity is not on this machine): keys sorted by time,
// evaluated by cubic Hermite interpolation over the keys' tangents, clamped outside the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = (Keyframe[])keys.Clone();
            Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
        }

        public int length { get { return _keys.Length; } }

        public Keyframe this[int index] { get { return _keys[index]; } }

        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            Keyframe first = _keys[0];
            Keyframe last = _keys[_keys.Length - 1];
            if (time <= first.time)
            {
                return first.value;
            }
            if (time >= last.time)
            {
                return last.value;
            }

            int i = 1;
            while (_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = _keys[i - 1];
            Keyframe k1 = _keys[i];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // A stepped (constant) tangent holds the left key's value.
                return k0.value;
            }
            // This is always unweighted Hermite: Keyframe weights, which Unity uses in weighted
            // tangent mode, play no part here.
            float t = (time - k0.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
