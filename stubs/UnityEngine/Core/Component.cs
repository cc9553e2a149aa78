// Stands in for Unity's Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        /// <summary>
        /// A destroyed component still returns its object and transform here, where Unity throws
        /// MissingReferenceException.
        /// </summary>
        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject._transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        internal override string GetName()
        {
            return _gameObject != null ? _gameObject.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (_gameObject != null)
                _gameObject.name = value;
            else
                base.SetName(value);
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
        internal int _awakeFrame;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.RefreshActivation(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, routine, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }
    }
}
