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
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 r = Vector3.Cross(Vector3.up, f).normalized;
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

        private static Vector3 ToEuler(Quaternion q)
        {
            float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
            float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
            float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
            float m00 = 1f - 2f * (yy + zz);
            float m02 = 2f * (xz + wy);
            float m10 = 2f * (xy + wz);
            float m11 = 1f - 2f * (xx + zz);
            float m12 = 2f * (yz - wx);
            float m20 = 2f * (xz - wy);
            float m22 = 1f - 2f * (xx + yy);

            double ex, ey, ez;
            float sx = Mathf.Clamp(-m12, -1f, 1f);
            ex = Math.Asin(sx);
            if (Math.Abs(sx) < 0.9999f)
            {
                ey = Math.Atan2(m02, m22);
                ez = Math.Atan2(m10, m11);
            }
            else
            {
                ey = Math.Atan2(-m20, m00);
                ez = 0;
            }
            return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
        }

        private static float WrapDegrees(double radians)
        {
            float d = (float)(radians * (180.0 / Math.PI));
            d %= 360f;
            if (d < 0f)
            {
                d += 360f;
            }
            return d >= 360f ? 0f : d + 0f;
        }

        private static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        private static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(Dot(q, q));
            return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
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
