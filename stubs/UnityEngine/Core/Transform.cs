// Stands in for Unity's Transform and RectTransform: hierarchy in sibling order and local/world
// position, rotation and scale with real matrix maths (Quaternion's and TransformMath's).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion _localRotation = new Quaternion(0f, 0f, 0f, 1f);
        internal Vector3 _localScale = new Vector3(1f, 1f, 1f);

        internal Transform()
        {
        }

        #region Hierarchy

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent)
                return;
            if (parent != null && parent.IsUnder(this))
            {
                Debug.LogError("SetParent: " + name + " cannot be parented to its own child");
                return;
            }
            var position = this.position;
            var rotation = this.rotation;
            var scale = lossyScale;
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = parent;
            if (parent != null)
                parent._children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                var parentScale = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
                _localScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
            }
            Engine.RefreshActivation(_gameObject);
        }

        // This transform is ancestor or lies under it.
        internal bool IsUnder(Transform ancestor)
        {
            for (var t = this; t != null; t = t._parent)
            {
                if (t == ancestor)
                    return true;
            }
            return false;
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An out-of-range index throws the list's ArgumentOutOfRangeException here, where
            // Unity throws a UnityException.
            return _children[index];
        }

        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                    return null;
                current = next;
            }
            return current;
        }

        public void SetAsLastSibling()
        {
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public IEnumerator GetEnumerator()
        {
            // Walks the live list by index, as Unity does.
            for (int i = 0; i < _children.Count; i++)
                yield return _children[i];
        }

        #endregion

        #region Local values

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        #endregion

        #region World values

        internal TransformMath.Affine LocalToWorld
        {
            get
            {
                var local = TransformMath.Affine.TRS(_localPosition, _localRotation, _localScale);
                return _parent == null ? local : TransformMath.Affine.Mul(_parent.LocalToWorld, local);
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.LocalToWorld.MulPoint(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.LocalToWorld.Inverse().MulPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set
            {
                var q = Quaternion.Normalize(value);
                _localRotation = _parent == null ? q : Quaternion.Normalize(Quaternion.Inverse(_parent.rotation) * q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                // Local scales are multiplied axis by axis and rotation is ignored. Under a
                // rotated parent with non-uniform scale this differs from Unity, which derives
                // lossyScale from the world matrix.
                var s = _localScale;
                for (var t = _parent; t != null; t = t._parent)
                    s = new Vector3(s.x * t._localScale.x, s.y * t._localScale.y, s.z * t._localScale.z);
                return s;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return LocalToWorld.MulPoint(point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return LocalToWorld.Inverse().MulPoint(point);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position, new Vector3(0f, 1f, 0f));
        }

        public void LookAt(Vector3 worldPosition)
        {
            LookAt(worldPosition, new Vector3(0f, 1f, 0f));
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var forward = worldPosition - position;
            if (forward != Vector3.zero)
                rotation = Quaternion.LookRotation(forward, worldUp);
        }

        #endregion
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1,
        }

        Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Rect rect
        {
            // Size comes straight from sizeDelta, which in Unity holds only when the anchors
            // coincide; no anchors or parent size enter here.
            get { return new Rect(-pivot.x * _sizeDelta.x, -pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
        }
    }
}
