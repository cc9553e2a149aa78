// Stand-in for Unity's transform maths: quaternion, Euler (Unity's Z, X, Y order) and affine
// matrix helpers used privately by Transform, Camera and the trigger test.
using System;

namespace UnityEngine
{
    internal static class TransformMath
    {
        const double Deg = Math.PI / 180.0;

        public static Quaternion Mul(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Quaternion Inverse(Quaternion q)
        {
            double n = q.x * (double)q.x + q.y * (double)q.y + q.z * (double)q.z + q.w * (double)q.w;
            if (n == 0)
                return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion((float)(-q.x / n), (float)(-q.y / n), (float)(-q.z / n), (float)(q.w / n));
        }

        public static Quaternion Normalize(Quaternion q)
        {
            double n = Math.Sqrt(q.x * (double)q.x + q.y * (double)q.y + q.z * (double)q.z + q.w * (double)q.w);
            if (n < 1e-12)
                return new Quaternion(0f, 0f, 0f, 1f);
            return new Quaternion((float)(q.x / n), (float)(q.y / n), (float)(q.z / n), (float)(q.w / n));
        }

        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            var m = Matrix(q);
            return new Vector3(
                (float)(m[0, 0] * v.x + m[0, 1] * v.y + m[0, 2] * v.z),
                (float)(m[1, 0] * v.x + m[1, 1] * v.y + m[1, 2] * v.z),
                (float)(m[2, 0] * v.x + m[2, 1] * v.y + m[2, 2] * v.z));
        }

        public static double[,] Matrix(Quaternion q)
        {
            double x = q.x, y = q.y, z = q.z, w = q.w;
            return new double[3, 3]
            {
                { 1 - 2 * (y * y + z * z), 2 * (x * y - z * w), 2 * (x * z + y * w) },
                { 2 * (x * y + z * w), 1 - 2 * (x * x + z * z), 2 * (y * z - x * w) },
                { 2 * (x * z - y * w), 2 * (y * z + x * w), 1 - 2 * (x * x + y * y) },
            };
        }

        public static Quaternion FromMatrix(double[,] m)
        {
            double trace = m[0, 0] + m[1, 1] + m[2, 2];
            double x, y, z, w;
            if (trace > 0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2;
                w = 0.25 * s;
                x = (m[2, 1] - m[1, 2]) / s;
                y = (m[0, 2] - m[2, 0]) / s;
                z = (m[1, 0] - m[0, 1]) / s;
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                double s = Math.Sqrt(1.0 + m[0, 0] - m[1, 1] - m[2, 2]) * 2;
                w = (m[2, 1] - m[1, 2]) / s;
                x = 0.25 * s;
                y = (m[0, 1] + m[1, 0]) / s;
                z = (m[0, 2] + m[2, 0]) / s;
            }
            else if (m[1, 1] > m[2, 2])
            {
                double s = Math.Sqrt(1.0 + m[1, 1] - m[0, 0] - m[2, 2]) * 2;
                w = (m[0, 2] - m[2, 0]) / s;
                x = (m[0, 1] + m[1, 0]) / s;
                y = 0.25 * s;
                z = (m[1, 2] + m[2, 1]) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m[2, 2] - m[0, 0] - m[1, 1]) * 2;
                w = (m[1, 0] - m[0, 1]) / s;
                x = (m[0, 2] + m[2, 0]) / s;
                y = (m[1, 2] + m[2, 1]) / s;
                z = 0.25 * s;
            }
            return Normalize(new Quaternion((float)x, (float)y, (float)z, (float)w));
        }

        // Unity's Euler order: rotate about z, then x, then y (q = qy * qx * qz).
        public static Quaternion FromEuler(Vector3 e)
        {
            double hx = e.x * Deg / 2, hy = e.y * Deg / 2, hz = e.z * Deg / 2;
            var qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            var qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return Normalize(Mul(Mul(qy, qx), qz));
        }

        public static Vector3 ToEuler(Quaternion q)
        {
            var m = Matrix(Normalize(q));
            double sx = -m[1, 2];
            if (sx > 1) sx = 1;
            if (sx < -1) sx = -1;
            double x = Math.Asin(sx), y, z;
            if (Math.Abs(sx) < 0.9999999)
            {
                y = Math.Atan2(m[0, 2], m[2, 2]);
                z = Math.Atan2(m[1, 0], m[1, 1]);
            }
            else
            {
                y = Math.Atan2(-m[2, 0], m[0, 0]);
                z = 0;
            }
            return new Vector3(Wrap(x / Deg), Wrap(y / Deg), Wrap(z / Deg));
        }

        static float Wrap(double degrees)
        {
            double d = degrees % 360.0;
            if (d < 0)
                d += 360.0;
            // Snap values that round to 360 (or tiny noise) back to 0, as Unity reports them.
            if (d > 359.9999 || d < 0.0001)
                d = 0;
            return (float)d;
        }

        public static bool LookRotation(Vector3 forward, Vector3 up, out Quaternion q)
        {
            q = new Quaternion(0f, 0f, 0f, 1f);
            double fx = forward.x, fy = forward.y, fz = forward.z;
            double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz);
            if (fl < 1e-9)
                return false;
            fx /= fl; fy /= fl; fz /= fl;
            double ux = up.x, uy = up.y, uz = up.z;
            // right = up x forward
            double rx = uy * fz - uz * fy, ry = uz * fx - ux * fz, rz = ux * fy - uy * fx;
            double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            if (rl < 1e-9)
            {
                // Up parallel to forward: take any perpendicular.
                ux = 1; uy = 0; uz = 0;
                if (Math.Abs(fx) > 0.9) { ux = 0; uz = 1; }
                rx = uy * fz - uz * fy; ry = uz * fx - ux * fz; rz = ux * fy - uy * fx;
                rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
            }
            rx /= rl; ry /= rl; rz /= rl;
            // new up = forward x right
            double nx = fy * rz - fz * ry, ny = fz * rx - fx * rz, nz = fx * ry - fy * rx;
            var m = new double[3, 3]
            {
                { rx, nx, fx },
                { ry, ny, fy },
                { rz, nz, fz },
            };
            q = FromMatrix(m);
            return true;
        }

        // An affine transform: 3x3 linear part and a translation, in doubles.
        internal struct Affine
        {
            public double[,] M;
            public double Tx, Ty, Tz;

            public static Affine TRS(Vector3 t, Quaternion r, Vector3 s)
            {
                var m = Matrix(Normalize(r));
                for (int i = 0; i < 3; i++)
                {
                    m[i, 0] *= s.x;
                    m[i, 1] *= s.y;
                    m[i, 2] *= s.z;
                }
                return new Affine { M = m, Tx = t.x, Ty = t.y, Tz = t.z };
            }

            public static Affine Mul(Affine a, Affine b)
            {
                var m = new double[3, 3];
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        m[i, j] = a.M[i, 0] * b.M[0, j] + a.M[i, 1] * b.M[1, j] + a.M[i, 2] * b.M[2, j];
                var r = new Affine { M = m };
                r.Tx = a.M[0, 0] * b.Tx + a.M[0, 1] * b.Ty + a.M[0, 2] * b.Tz + a.Tx;
                r.Ty = a.M[1, 0] * b.Tx + a.M[1, 1] * b.Ty + a.M[1, 2] * b.Tz + a.Ty;
                r.Tz = a.M[2, 0] * b.Tx + a.M[2, 1] * b.Ty + a.M[2, 2] * b.Tz + a.Tz;
                return r;
            }

            public Affine Inverse()
            {
                var a = M;
                double det = a[0, 0] * (a[1, 1] * a[2, 2] - a[1, 2] * a[2, 1])
                           - a[0, 1] * (a[1, 0] * a[2, 2] - a[1, 2] * a[2, 0])
                           + a[0, 2] * (a[1, 0] * a[2, 1] - a[1, 1] * a[2, 0]);
                var m = new double[3, 3];
                if (Math.Abs(det) < 1e-30)
                    return new Affine { M = m, Tx = 0, Ty = 0, Tz = 0 };
                double inv = 1.0 / det;
                m[0, 0] = (a[1, 1] * a[2, 2] - a[1, 2] * a[2, 1]) * inv;
                m[0, 1] = (a[0, 2] * a[2, 1] - a[0, 1] * a[2, 2]) * inv;
                m[0, 2] = (a[0, 1] * a[1, 2] - a[0, 2] * a[1, 1]) * inv;
                m[1, 0] = (a[1, 2] * a[2, 0] - a[1, 0] * a[2, 2]) * inv;
                m[1, 1] = (a[0, 0] * a[2, 2] - a[0, 2] * a[2, 0]) * inv;
                m[1, 2] = (a[0, 2] * a[1, 0] - a[0, 0] * a[1, 2]) * inv;
                m[2, 0] = (a[1, 0] * a[2, 1] - a[1, 1] * a[2, 0]) * inv;
                m[2, 1] = (a[0, 1] * a[2, 0] - a[0, 0] * a[2, 1]) * inv;
                m[2, 2] = (a[0, 0] * a[1, 1] - a[0, 1] * a[1, 0]) * inv;
                var r = new Affine { M = m };
                r.Tx = -(m[0, 0] * Tx + m[0, 1] * Ty + m[0, 2] * Tz);
                r.Ty = -(m[1, 0] * Tx + m[1, 1] * Ty + m[1, 2] * Tz);
                r.Tz = -(m[2, 0] * Tx + m[2, 1] * Ty + m[2, 2] * Tz);
                return r;
            }

            public Vector3 MulPoint(Vector3 p)
            {
                return new Vector3(
                    (float)(M[0, 0] * p.x + M[0, 1] * p.y + M[0, 2] * p.z + Tx),
                    (float)(M[1, 0] * p.x + M[1, 1] * p.y + M[1, 2] * p.z + Ty),
                    (float)(M[2, 0] * p.x + M[2, 1] * p.y + M[2, 2] * p.z + Tz));
            }

            public void MulPoint(double x, double y, double z, out double ox, out double oy, out double oz)
            {
                ox = M[0, 0] * x + M[0, 1] * y + M[0, 2] * z + Tx;
                oy = M[1, 0] * x + M[1, 1] * y + M[1, 2] * z + Ty;
                oz = M[2, 0] * x + M[2, 1] * y + M[2, 2] * z + Tz;
            }
        }
    }
}
