// Stands in for Unity's UnityEngine.GameObject: components, activation, tag, layer, scene queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        // True on the root of a prefab asset: the hierarchy under it is outside the scene.
        internal bool _isAsset;
        // Set while its destruction runs (OnDisable, OnDestroy): out of the scene from then on.
        internal bool _dying;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null, false)
        {
        }

        internal GameObject(string name, Transform parent, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (parent != null)
            {
                _transform._parent = parent;
                parent._children.Add(_transform);
            }
            Engine.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string becomes the tag in this stub and null becomes "Untagged", whereas Unity
            // throws when the tag is not defined in the project's tag list.
            set { _tag = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag)
        {
            // This is a plain string comparison here, so a tag that is not defined just gives
            // false, whereas Unity logs an error for it.
            return _tag == tag;
        }

        #region Activation

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.RefreshActivation(this);
        }

        // In the scene (not part of a prefab asset) and not destroyed.
        internal bool InScene
        {
            get
            {
                if (_destroyed || _dying)
                    return false;
                var t = _transform;
                while (t._parent != null)
                    t = t._parent;
                return !t._gameObject._isAsset;
            }
        }

        // Receives messages: in the scene and active in hierarchy.
        internal bool Live
        {
            get { return InScene && activeInHierarchy; }
        }

        #endregion

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
                return null;
            if (componentType == typeof(RectTransform))
                return _transform is RectTransform ? null : MakeRectTransform();
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType.Name + " to " + name);
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            Engine.RefreshActivation(component);
            return component;
        }

        RectTransform MakeRectTransform()
        {
            var old = _transform;
            var rect = new RectTransform();
            rect._gameObject = this;
            rect._localPosition = old._localPosition;
            rect._localRotation = old._localRotation;
            rect._localScale = old._localScale;
            rect._parent = old._parent;
            if (old._parent != null)
                old._parent._children[old._parent._children.IndexOf(old)] = rect;
            rect._children.AddRange(old._children);
            foreach (var child in rect._children)
                child._parent = rect;
            _components[0] = rect;
            _transform = rect;
            old._destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in _components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in _components)
            {
                if (c is T t)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var c in Collect(type, includeInactive))
                return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (var c in Collect(typeof(T), includeInactive))
                list.Add((T)(object)c);
            return list.ToArray();
        }

        IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            foreach (var c in _components.ToArray())
            {
                if (type.IsInstanceOfType(c))
                    yield return c;
            }
            foreach (var child in _transform._children.ToArray())
            {
                foreach (var c in child._gameObject.Collect(type, includeInactive))
                    yield return c;
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        Component GetComponentInParent(Type type)
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                if (!t._gameObject.activeInHierarchy)
                    continue;
                var c = t._gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        #endregion

        #region Find

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = path.Substring(0, slash);
                foreach (var go in Engine.SceneObjects())
                {
                    if (go._transform._parent == null && go.name == rootName && go.activeInHierarchy)
                    {
                        var found = go._transform.Find(path.Substring(slash + 1));
                        if (found != null && found._gameObject.activeInHierarchy)
                            return found._gameObject;
                    }
                }
                return null;
            }
            foreach (var go in Engine.SceneObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.SceneObjects())
            {
                // A tag that is not defined simply finds nothing in this stub, whereas Unity
                // throws for it.
                if (go._tag == tag && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        #endregion
    }
}
