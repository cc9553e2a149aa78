// Replaces StrangeIoC's injector (strange.extensions.injector, .api, .impl): the injection binder
// with Bind<T>().To<U>() / ToSingleton() / ToValue(v) / ToName(name), Unbind<T>(), GetInstance,
// and the reflection injector that sets [Inject] properties and runs [PostConstruct] methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using strange.extensions.injector.api;

namespace strange.extensions.injector
{
    /// <summary>Thrown when a request has no binding, or an object cannot be made or injected.</summary>
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }
}

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding
    {
        /// <summary>The concrete type made for this binding (default: the bound type itself).</summary>
        IInjectionBinding To<T>();

        /// <summary>One instance, made and injected at the first request.</summary>
        IInjectionBinding ToSingleton();

        /// <summary>This very object, injected once at the first request.</summary>
        IInjectionBinding ToValue(object value);

        /// <summary>Binds under a name (any object, compared with Equals).</summary>
        IInjectionBinding ToName(object name);
    }

    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();

        /// <summary>Removes the unnamed binding of T.</summary>
        void Unbind<T>();

        T GetInstance<T>();

        T GetInstance<T>(object name);
    }

    public interface ICrossContextInjectionBinder : IInjectionBinder
    {
    }
}

namespace strange.extensions.injector.impl
{
    public class InjectionBinding : IInjectionBinding
    {
        public InjectionBinding(Type key)
        {
            Concrete = key;
        }

        public Type Concrete { get; private set; }

        public object Name { get; private set; }

        public bool IsSingleton { get; private set; }

        // The value or the made singleton; HasValue tells it is there, Injected that it went
        // through the injector.
        internal object Value;
        internal bool HasValue;
        internal bool Injected;

        public IInjectionBinding To<T>()
        {
            Concrete = typeof(T);
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            IsSingleton = true;
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            Value = value;
            HasValue = true;
            Injected = false;
            return this;
        }

        public IInjectionBinding ToName(object name)
        {
            Name = name;
            return this;
        }
    }

    public class CrossContextInjectionBinder : ICrossContextInjectionBinder
    {
        // Bindings per key type in the order bound; a later binding with the same name wins.
        private readonly Dictionary<Type, List<InjectionBinding>> _bindings = new Dictionary<Type, List<InjectionBinding>>();

        public IInjectionBinding Bind<T>()
        {
            var binding = new InjectionBinding(typeof(T));
            if (!_bindings.TryGetValue(typeof(T), out var list))
            {
                list = new List<InjectionBinding>();
                _bindings[typeof(T)] = list;
            }
            list.Add(binding);
            return binding;
        }

        public void Unbind<T>()
        {
            if (_bindings.TryGetValue(typeof(T), out var list))
            {
                list.RemoveAll(b => b.Name == null);
            }
        }

        public T GetInstance<T>()
        {
            return (T)GetInstance(typeof(T), null);
        }

        public T GetInstance<T>(object name)
        {
            return (T)GetInstance(typeof(T), name);
        }

        private object GetInstance(Type key, object name)
        {
            var binding = GetBinding(key, name);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + NameOf(key) +
                    (name == null ? "" : " named " + name.GetType().Name + "." + name));
            }
            return Resolve(binding);
        }

        private static string NameOf(Type type)
        {
            if (!type.IsGenericType)
            {
                return type.FullName;
            }
            var name = type.GetGenericTypeDefinition().FullName;
            return name.Substring(0, name.IndexOf('`')) + "<" + string.Join(", ", type.GetGenericArguments().Select(NameOf)) + ">";
        }

        /// <summary>The binding used for (key, name), or null.</summary>
        public InjectionBinding GetBinding(Type key, object name)
        {
            if (_bindings.TryGetValue(key, out var list))
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (Equals(list[i].Name, name))
                    {
                        return list[i];
                    }
                }
            }
            return null;
        }

        private object Resolve(InjectionBinding binding)
        {
            if (binding.HasValue)
            {
                if (!binding.Injected)
                {
                    binding.Injected = true;
                    Inject(binding.Value);
                }
                return binding.Value;
            }

            object instance = Create(binding.Concrete);
            if (binding.IsSingleton)
            {
                // Stored before injecting, so singletons that inject each other get this one.
                binding.Value = instance;
                binding.HasValue = true;
                binding.Injected = true;
            }
            Inject(instance);
            return instance;
        }

        private static object Create(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new InjectionException("Cannot make an instance of " + type.FullName + ": bind it To<a concrete type>()");
            }
            return Activator.CreateInstance(type, true);
        }

        /// <summary>Sets the [Inject] properties of target (payload values by their exact type
        /// first, for unnamed ones), then runs its [PostConstruct] methods in order.</summary>
        public void Inject(object target, IDictionary<Type, object> values = null)
        {
            if (target == null || target is string || target.GetType().IsValueType)
            {
                return;
            }
            var info = InjectInfo.Of(target.GetType());
            foreach (var point in info.Points)
            {
                object value;
                if (point.Name != null || values == null || !values.TryGetValue(point.Property.PropertyType, out value))
                {
                    value = GetInstance(point.Property.PropertyType, point.Name);
                }
                point.Property.SetValue(target, value);
            }
            foreach (var method in info.PostConstructs)
            {
                method.Invoke(target, null);
            }
        }

        private class InjectPoint
        {
            public PropertyInfo Property;
            public object Name;
        }

        private class InjectInfo
        {
            private static readonly Dictionary<Type, InjectInfo> Cache = new Dictionary<Type, InjectInfo>();

            public List<InjectPoint> Points = new List<InjectPoint>();
            public List<MethodInfo> PostConstructs = new List<MethodInfo>();

            public static InjectInfo Of(Type type)
            {
                lock (Cache)
                {
                    if (!Cache.TryGetValue(type, out var info))
                    {
                        info = Build(type);
                        Cache[type] = info;
                    }
                    return info;
                }
            }

            private static InjectInfo Build(Type type)
            {
                var info = new InjectInfo();
                var posts = new List<KeyValuePair<int, MethodInfo>>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                // Each level of the hierarchy gives its own PropertyInfo, whose private setter
                // works (one taken from a subclass would not see it). Base classes first.
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                var seenMethods = new HashSet<string>();
                foreach (var t in chain)
                {
                    foreach (var property in t.GetProperties(flags))
                    {
                        var attribute = property.GetCustomAttribute<Inject>(false);
                        if (attribute == null)
                        {
                            continue;
                        }
                        if (property.GetSetMethod(true) == null)
                        {
                            throw new InjectionException("[Inject] property " + t.FullName + "." + property.Name + " has no setter");
                        }
                        info.Points.Add(new InjectPoint { Property = property, Name = attribute.name });
                    }
                }
                for (int i = chain.Count - 1; i >= 0; i--)
                {
                    foreach (var method in chain[i].GetMethods(flags))
                    {
                        var attribute = method.GetCustomAttribute<PostConstruct>(false);
                        // An override is run once, as the most derived one.
                        if (attribute != null && seenMethods.Add(method.Name))
                        {
                            posts.Add(new KeyValuePair<int, MethodInfo>(attribute.priority, method));
                        }
                    }
                }
                info.PostConstructs = posts.OrderBy(p => p.Key).Select(p => p.Value).ToList();
                return info;
            }
        }
    }
}
