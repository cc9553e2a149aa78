// Stands in for UnityEngine.Rect (Unity is not on this machine): a 2D rectangle given by its
// minimum corner, width and height.
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public float x { get { return _x; } }
        public float y { get { return _y; } }
        public float width { get { return _width; } }
        public float height { get { return _height; } }

        public float xMin { get { return _x; } }
        public float yMin { get { return _y; } }
        public float xMax { get { return _x + _width; } }
        public float yMax { get { return _y + _height; } }

        // As in Unity: the minimum edges are inside, the maximum edges are not; z is ignored.
        public bool Contains(Vector3 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
