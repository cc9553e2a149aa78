// Replaces StrangeIoC's signals (strange.extensions.signal.impl): Signal, Signal<T>, Signal<T, U>
// with AddListener, AddOnce, RemoveListener and Dispatch. Listeners run in the order added (each
// callback once), then the once-listeners (cleared by the dispatch), then the command binding.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
    public class BaseSignal
    {
        // Run last on each dispatch with the payload; the signal command binder hangs here.
        internal Action<object[]> CommandListener;

        /// <summary>The declared payload types, in order.</summary>
        internal Type[] PayloadTypes { get; }

        protected BaseSignal(params Type[] payloadTypes)
        {
            PayloadTypes = payloadTypes;
        }

        internal static void Add<TDelegate>(List<TDelegate> list, TDelegate callback) where TDelegate : Delegate
        {
            if (callback != null && !list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        /// <summary>Runs a snapshot of the listeners, then a snapshot of the once-listeners (taken
        /// and cleared first, so one added meanwhile waits for the next dispatch), then the command
        /// binding. Adding or removing during the dispatch does not disturb it.</summary>
        internal void Run<TDelegate>(List<TDelegate> listeners, List<TDelegate> once, Action<TDelegate> invoke, object[] payload)
        {
            var now = listeners.Count == 0 ? Array.Empty<TDelegate>() : listeners.ToArray();
            var onceNow = once.Count == 0 ? Array.Empty<TDelegate>() : once.ToArray();
            once.Clear();
            foreach (var listener in now)
            {
                invoke(listener);
            }
            foreach (var listener in onceNow)
            {
                invoke(listener);
            }
            CommandListener?.Invoke(payload);
        }
    }

    public class Signal : BaseSignal
    {
        private readonly List<Action> _listeners = new List<Action>();
        private readonly List<Action> _once = new List<Action>();

        public Signal() : base()
        {
        }

        public void AddListener(Action callback)
        {
            Add(_listeners, callback);
        }

        public void AddOnce(Action callback)
        {
            Add(_once, callback);
        }

        public void RemoveListener(Action callback)
        {
            _listeners.Remove(callback);
        }

        public void Dispatch()
        {
            Run(_listeners, _once, l => l(), Array.Empty<object>());
        }
    }

    public class Signal<T> : BaseSignal
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();
        private readonly List<Action<T>> _once = new List<Action<T>>();

        public Signal() : base(typeof(T))
        {
        }

        public void AddListener(Action<T> callback)
        {
            Add(_listeners, callback);
        }

        public void AddOnce(Action<T> callback)
        {
            Add(_once, callback);
        }

        public void RemoveListener(Action<T> callback)
        {
            _listeners.Remove(callback);
        }

        public void Dispatch(T type1)
        {
            Run(_listeners, _once, l => l(type1), new object[] { type1 });
        }
    }

    public class Signal<T, U> : BaseSignal
    {
        private readonly List<Action<T, U>> _listeners = new List<Action<T, U>>();
        private readonly List<Action<T, U>> _once = new List<Action<T, U>>();

        public Signal() : base(typeof(T), typeof(U))
        {
        }

        public void AddListener(Action<T, U> callback)
        {
            Add(_listeners, callback);
        }

        public void AddOnce(Action<T, U> callback)
        {
            Add(_once, callback);
        }

        public void RemoveListener(Action<T, U> callback)
        {
            _listeners.Remove(callback);
        }

        public void Dispatch(T type1, U type2)
        {
            Run(_listeners, _once, l => l(type1, type2), new object[] { type1, type2 });
        }
    }
}
