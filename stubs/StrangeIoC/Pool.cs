// Replaces StrangeIoC's pools (strange.extensions.pool.api, .impl): IPool<T>/Pool<T> with an
// instance provider, an inflation type, GetInstance (an available instance, else new ones from
// the provider) and ReturnInstance.
using System.Collections.Generic;
using strange.extensions.injector;
using strange.extensions.pool.api;
using strange.framework.api;

namespace strange.extensions.pool.api
{
    /// <summary>How an empty pool grows: by one instance, or by as many as it already made.</summary>
    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE
    }

    public interface IPool<T>
    {
        /// <summary>Makes the new instances (asked for the type T).</summary>
        IInstanceProvider instanceProvider { get; set; }

        PoolInflationType inflationType { get; set; }

        /// <summary>The last returned instance that is available, else a new one.</summary>
        T GetInstance();

        /// <summary>Makes an instance handed out by this pool available again; others are
        /// ignored.</summary>
        void ReturnInstance(object value);
    }
}

namespace strange.extensions.pool.impl
{
    public class Pool<T> : IPool<T>
    {
        private readonly Stack<T> _available = new Stack<T>();
        private readonly HashSet<object> _inUse = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private int _made;

        public IInstanceProvider instanceProvider { get; set; }

        public PoolInflationType inflationType { get; set; }

        public T GetInstance()
        {
            if (_available.Count == 0)
            {
                if (instanceProvider == null)
                {
                    throw new InjectionException("Pool<" + typeof(T).Name + "> has no instanceProvider");
                }
                int count = inflationType == PoolInflationType.DOUBLE && _made > 0 ? _made : 1;
                for (int i = 0; i < count; i++)
                {
                    _available.Push((T)instanceProvider.GetInstance(typeof(T)));
                    _made++;
                }
            }
            var instance = _available.Pop();
            _inUse.Add(instance);
            return instance;
        }

        public void ReturnInstance(object value)
        {
            if (value is T instance && _inUse.Remove(value))
            {
                _available.Push(instance);
            }
        }
    }
}
