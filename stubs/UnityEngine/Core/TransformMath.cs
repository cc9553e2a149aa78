// Stand-in for Unity's transform maths: the affine (translation, rotation, scale) matrices used
// privately by Transform and the trigger test; the rotation maths itself is Quaternion's.
using System;

namespace UnityEngine
{
    internal static class TransformMath
    {
        // An affine transform: 3x3 linear part and a translation, in doubles.
        internal struct Affine
        {
            /// <summary>
            /// Values are composed in doubles and rounded to float only in MulPoint, so results may
            /// differ in the last bits from Unity's single-precision maths.
            /// </summary>
            public double[,] M;
            public double Tx, Ty, Tz;

            public static Affine TRS(Vector3 t, Quaternion r, Vector3 s)
            {
                var m = Quaternion.Matrix(Quaternion.Normalize(r));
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
