// Stands in for Unity's Collider, BoxCollider and SphereCollider: plain shapes that Engine tests
// for trigger overlaps each step (see Engine.TestTriggers).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);

        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = new Vector3(0f, 0f, 0f);

        public float radius { get; set; } = 0.5f;
    }
}
