// Stands in for UnityEngine.Quaternion (Unity is not on this machine): rotations with Unity's
// conventions (degrees; Euler angles applied Z, then X, then Y; left-handed, y up, z forward).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public Vector3 eulerAngles
        {
            get { return ToEuler(this); }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion qx = AngleAxisNormalized(x, new Vector3(1f, 0f, 0f));
            Quaternion qy = AngleAxisNormalized(y, new Vector3(0f, 1f, 0f));
            Quaternion qz = AngleAxisNormalized(z, new Vector3(0f, 0f, 1f));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        private static Quaternion AngleAxisNormalized(float angle, Vector3 n)
        {
            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// Turns the z axis to `forward`, keeping the y axis as near to up as it can.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r == Vector3.zero)
            {
                // Up is parallel to forward: turn from the forward axis instead.
                return FromToRotation(Vector3.forward, f);
            }
            Vector3 u = Vector3.Cross(f, r);
            return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
        }

        private static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 axis = Vector3.Cross(from, to);
            float dot = Mathf.Clamp(Vector3.Dot(from, to), -1f, 1f);
            if (axis.sqrMagnitude < 1E-12f)
            {
                return dot > 0f ? identity : AngleAxisNormalized(180f, Vector3.up);
            }
            return AngleAxisNormalized((float)Math.Acos(dot) * Mathf.Rad2Deg, axis.normalized);
        }

        // Rotation matrix (row-major mRC) to quaternion.
        private static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
        {
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        // Rotation matrix (row-major [row, column]) in doubles; Transform's affine maths uses it too.
        internal static double[,] Matrix(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            return new double[3, 3]
            {
                { 1 - 2 * (y * y + z * z), 2 * (x * y - z * w), 2 * (x * z + y * w) },
                { 2 * (x * y + z * w), 1 - 2 * (x * x + z * z), 2 * (y * z - x * w) },
                { 2 * (x * z - y * w), 2 * (y * z + x * w), 1 - 2 * (x * x + y * y) },
            };
        }

        internal static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var m = Matrix(q);
            return new Vector3(
                (float)(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z),
                (float)(m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z),
                (float)(m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z));
        }

        private static Vector3 ToEuler(Quaternion q)
        {
            var m = Matrix(Normalize(q));
            double sx = Math.Max(-1.0, Math.Min(1.0, -m[1, 2]));
            double ex = Math.Asin(sx), ey, ez;
            if (Math.Abs(sx) < 0.9999999)
            {
                ey = Math.Atan2(m[0, 2], m[2, 2]);
                ez = Math.Atan2(m[1, 0], m[1, 1]);
            }
            else
            {
                ey = Math.Atan2(-m[2, 0], m[0, 0]);
                ez = 0;
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians)
        {
            double d = radians * (180.0 / Math.PI) % 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            // Snap values that round to 360 (or tiny noise) back to 0, as Unity reports them.
            return d > 359.9999 || d < 0.0001 ? 0f : (float)d;
        }

        private static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(Dot(q, q));
            return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        internal static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            return n == 0f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
        }
    }
}
