// Replaces DOTween's (Demigiant) DG.Tweening.Plugins.Options.QuaternionOptions: the rotate mode of
// a rotation tween and how it turns a start rotation and an end value into the rotation shown.
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct QuaternionOptions
    {
        public RotateMode rotateMode;

        /// <summary>The change in Euler angles from the start to the end value (for the Add modes: the end value).</summary>
        internal Vector3 Change(Vector3 startEuler, Vector3 end)
        {
            switch (rotateMode)
            {
                case RotateMode.Fast:
                    Vector3 change = end - startEuler;
                    return new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
                case RotateMode.FastBeyond360:
                    return end - startEuler;
                default:
                    return end;
            }
        }

        /// <summary>The rotation at the eased part e of the change.</summary>
        internal Quaternion Evaluate(Quaternion start, Vector3 startEuler, Vector3 change, float e)
        {
            switch (rotateMode)
            {
                case RotateMode.WorldAxisAdd:
                    return Quaternion.Euler(change * e) * start;
                case RotateMode.LocalAxisAdd:
                    return start * Quaternion.Euler(change * e);
                default:
                    return Quaternion.Euler(startEuler + change * e);
            }
        }

        // The same turn by at most half a circle either way.
        static float Shortest(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
                angle -= 360f;
            else if (angle < -180f)
                angle += 360f;
            return angle;
        }
    }
}
