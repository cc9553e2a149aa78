// Stands in for UnityEngine.AnimationClip (Unity is not on this machine): a named clip whose
// length is the end of its latest curve; it animates nothing.
using System;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        private float _length;

        public float length { get { return _length; } }

        /// <summary>
        /// Only the curve's last key time is kept: the clip lasts until its latest curve ends.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            if (curve.length > 0)
            {
                _length = Math.Max(_length, curve[curve.length - 1].time);
            }
        }
    }
}
