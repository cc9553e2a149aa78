// Stands in for Unity's Camera: plain projection state and ScreenToWorldPoint over Screen's size.
// OnPreRender/OnPostRender are sent by Engine.Step.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public TransparencySortMode transparencySortMode { get; set; }

        public float aspect
        {
            get { return Screen.width / (float)Screen.height; }
        }

        // Screen pixels (origin bottom left) and z = distance in front of the camera -> world.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            double nx = position.x / Screen.width * 2.0 - 1.0;
            double ny = position.y / Screen.height * 2.0 - 1.0;
            double halfHeight = orthographic ? orthographicSize : position.z * Math.Tan(30.0 * Math.PI / 180.0);
            double halfWidth = halfHeight * aspect;
            var local = new Vector3((float)(nx * halfWidth), (float)(ny * halfHeight), position.z);
            var world = Quaternion.Rotate(transform.rotation, local);
            var origin = transform.position;
            return new Vector3(world.x + origin.x, world.y + origin.y, world.z + origin.z);
        }
    }
}
