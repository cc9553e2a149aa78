// Stand-in for Unity's trigger physics (part of Engine): each step the enabled colliders on active
// scene objects are tested for overlap in world space (boxes as axis-aligned bounds, spheres as
// spheres, a plain Collider as a unit box); faces that only touch do not count. A pair that starts
// to overlap gets OnTriggerEnter on the behaviours of both objects, one that stops OnTriggerExit.
// As in Unity, a pair ended by disabling or destroying a collider gets no exit. Colliders on one
// object or on an object and its ancestor never pair (Unity's compound colliders).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        const double TouchTolerance = 1e-4;
        static readonly HashSet<(Collider, Collider)> _pairs = new HashSet<(Collider, Collider)>();

        struct Shape
        {
            public bool Sphere;
            public double MinX, MinY, MinZ, MaxX, MaxY, MaxZ;
            public double Cx, Cy, Cz, R;
        }

        /// <summary>
        /// Any two enabled colliders can pair here, with no isTrigger flag and no Rigidbody; in
        /// Unity a trigger message needs a trigger collider and a Rigidbody on one of the two
        /// objects. The test runs once per Step, where Unity runs it in every physics step.
        /// </summary>
        static void TestTriggers()
        {
            var colliders = new List<Collider>();
            var shapes = new List<Shape>();
            foreach (var obj in FindObjects(typeof(Collider)))
            {
                var collider = (Collider)obj;
                if (!collider.enabled)
                    continue;
                colliders.Add(collider);
                shapes.Add(ShapeOf(collider));
            }

            var current = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var ta = a._gameObject._transform;
                    var tb = b._gameObject._transform;
                    if (ta.IsUnder(tb) || tb.IsUnder(ta) || !Overlap(shapes[i], shapes[j]))
                        continue;
                    current.Add(a._id < b._id ? (a, b) : (b, a));
                }
            }

            var ended = new List<(Collider, Collider)>();
            foreach (var pair in _pairs)
            {
                if (!current.Contains(pair))
                    ended.Add(pair);
            }
            var started = new List<(Collider, Collider)>();
            foreach (var pair in current)
            {
                if (!_pairs.Contains(pair))
                    started.Add(pair);
            }
            started.Sort((x, y) => x.Item1._id != y.Item1._id ? x.Item1._id.CompareTo(y.Item1._id) : x.Item2._id.CompareTo(y.Item2._id));
            _pairs.Clear();
            _pairs.UnionWith(current);

            foreach (var (a, b) in ended)
            {
                if (StillThere(a) && StillThere(b))
                    SendTrigger(a, b, "OnTriggerExit");
            }
            // No OnTriggerStay is sent while a pair keeps overlapping, unlike Unity, which sends
            // it on each physics step.
            foreach (var (a, b) in started)
                SendTrigger(a, b, "OnTriggerEnter");
        }

        static bool StillThere(Collider c)
        {
            return !c._destroyed && c.enabled && c._gameObject.Live;
        }

        static void SendTrigger(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!StillThere(self) || !StillThere(other))
                    return;
                foreach (var c in self._gameObject._components.ToArray())
                {
                    if (c is Behaviour behaviour && !behaviour._destroyed)
                        Send(behaviour, message, other);
                }
            }
        }

        static Shape ShapeOf(Collider collider)
        {
            var transform = collider._gameObject._transform;
            var matrix = transform.LocalToWorld;
            if (collider is SphereCollider sphere)
            {
                var scale = transform.lossyScale;
                double s = Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                var c = sphere.center;
                matrix.MulPoint(c.x, c.y, c.z, out var cx, out var cy, out var cz);
                return new Shape { Sphere = true, Cx = cx, Cy = cy, Cz = cz, R = sphere.radius * s };
            }
            Vector3 center = new Vector3(0f, 0f, 0f), size = new Vector3(1f, 1f, 1f);
            if (collider is BoxCollider box)
            {
                center = box.center;
                size = box.size;
            }
            var shape = new Shape
            {
                MinX = double.MaxValue, MinY = double.MaxValue, MinZ = double.MaxValue,
                MaxX = double.MinValue, MaxY = double.MinValue, MaxZ = double.MinValue,
            };
            // The eight corners are mapped to world space and bounded, so a rotated box grows to
            // its axis-aligned hull and can overlap where Unity's oriented box test would not.
            for (int corner = 0; corner < 8; corner++)
            {
                double x = center.x + ((corner & 1) == 0 ? -0.5 : 0.5) * size.x;
                double y = center.y + ((corner & 2) == 0 ? -0.5 : 0.5) * size.y;
                double z = center.z + ((corner & 4) == 0 ? -0.5 : 0.5) * size.z;
                matrix.MulPoint(x, y, z, out var wx, out var wy, out var wz);
                shape.MinX = Math.Min(shape.MinX, wx); shape.MaxX = Math.Max(shape.MaxX, wx);
                shape.MinY = Math.Min(shape.MinY, wy); shape.MaxY = Math.Max(shape.MaxY, wy);
                shape.MinZ = Math.Min(shape.MinZ, wz); shape.MaxZ = Math.Max(shape.MaxZ, wz);
            }
            return shape;
        }

        static bool Overlap(Shape a, Shape b)
        {
            if (a.Sphere && b.Sphere)
            {
                double dx = a.Cx - b.Cx, dy = a.Cy - b.Cy, dz = a.Cz - b.Cz;
                double reach = a.R + b.R - TouchTolerance;
                return reach > 0 && dx * dx + dy * dy + dz * dz < reach * reach;
            }
            if (a.Sphere || b.Sphere)
            {
                var s = a.Sphere ? a : b;
                var box = a.Sphere ? b : a;
                double px = Math.Max(box.MinX, Math.Min(s.Cx, box.MaxX));
                double py = Math.Max(box.MinY, Math.Min(s.Cy, box.MaxY));
                double pz = Math.Max(box.MinZ, Math.Min(s.Cz, box.MaxZ));
                double dx = s.Cx - px, dy = s.Cy - py, dz = s.Cz - pz;
                double reach = s.R - TouchTolerance;
                return reach > 0 && dx * dx + dy * dy + dz * dz < reach * reach;
            }
            return a.MinX < b.MaxX - TouchTolerance && b.MinX < a.MaxX - TouchTolerance
                && a.MinY < b.MaxY - TouchTolerance && b.MinY < a.MaxY - TouchTolerance
                && a.MinZ < b.MaxZ - TouchTolerance && b.MinZ < a.MaxZ - TouchTolerance;
        }
    }
}
