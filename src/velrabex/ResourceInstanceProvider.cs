using System;
using strange.framework.api;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// Instance provider of a GameObject pool: each instance is a copy of the Resources prefab of
    /// the given name, put on the given layer.
    /// </summary>
    public class ResourceInstanceProvider : IInstanceProvider
    {
        private readonly string _resourceName;
        private readonly int _layer;

        public ResourceInstanceProvider(string resourceName, int layer)
        {
            _resourceName = resourceName;
            _layer = layer;
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T));
        }

        public object GetInstance(Type key)
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(_resourceName));
            go.layer = _layer;
            return go;
        }
    }
}
