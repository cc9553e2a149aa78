// Replaces StrangeIoC's commands (strange.extensions.command.api, .impl): Command with Execute,
// Retain, Release and its injectionBinder; the command binder (Bind<T>().To<TCommand>(),
// InSequence()) and the SignalCommandBinder that runs a new, injected command on each dispatch
// of a bound signal, with the signal's values injected by the signal's payload types.
using System;
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.injector;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.impl;

namespace strange.extensions.command.api
{
    public interface ICommandBinding
    {
        /// <summary>Adds a command run by the trigger (in the order added).</summary>
        ICommandBinding To<T>();

        /// <summary>Runs the commands one after another, each after the previous is released.</summary>
        ICommandBinding InSequence();
    }

    public interface ICommandBinder
    {
        /// <summary>The binding of trigger T (made on first call, the same one afterwards).</summary>
        ICommandBinding Bind<T>();
    }
}

namespace strange.extensions.command.impl
{
    public abstract class Command
    {
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        /// <summary>While true the command is kept alive after Execute returns (see Retain).</summary>
        public bool retain { get; private set; }

        private Action _onFinished;
        private bool _finished;

        public abstract void Execute();

        /// <summary>Keeps the command alive after Execute, until Release.</summary>
        public void Retain()
        {
            retain = true;
        }

        /// <summary>Ends a retained command; an InSequence binding then runs its next command.</summary>
        public void Release()
        {
            retain = false;
            Finish();
        }

        internal void Run(Action onFinished)
        {
            _onFinished = onFinished;
            Execute();
            if (!retain)
            {
                Finish();
            }
        }

        private void Finish()
        {
            if (_finished)
            {
                return;
            }
            _finished = true;
            _onFinished?.Invoke();
        }
    }

    public class CommandBinding : ICommandBinding
    {
        internal readonly List<Type> Commands = new List<Type>();

        internal bool IsSequence;

        public ICommandBinding To<T>()
        {
            if (!typeof(Command).IsAssignableFrom(typeof(T)))
            {
                throw new InjectionException(typeof(T).FullName + " is not a Command");
            }
            Commands.Add(typeof(T));
            return this;
        }

        public ICommandBinding InSequence()
        {
            IsSequence = true;
            return this;
        }
    }

    /// <summary>Maps a trigger key to commands and runs them when the trigger reacts.</summary>
    public class CommandBinder : ICommandBinder
    {
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        private readonly Dictionary<object, CommandBinding> _bindings = new Dictionary<object, CommandBinding>();

        public virtual ICommandBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        protected CommandBinding Bind(object key)
        {
            if (!_bindings.TryGetValue(key, out var binding))
            {
                binding = new CommandBinding();
                _bindings[key] = binding;
            }
            return binding;
        }

        protected bool IsBound(object key)
        {
            return _bindings.ContainsKey(key);
        }

        /// <summary>Runs the commands bound to key; each is made new and injected, with the
        /// values given by type filling its unnamed [Inject] properties of those exact types.</summary>
        protected void ReactTo(object key, Type[] types, object[] values)
        {
            if (!_bindings.TryGetValue(key, out var binding) || binding.Commands.Count == 0)
            {
                return;
            }
            var payload = new Dictionary<Type, object>();
            for (int i = 0; i < types.Length; i++)
            {
                if (values[i] == null)
                {
                    throw new InjectionException("Signal " + key + " was dispatched with a null " + types[i].Name + " for its commands");
                }
                if (payload.ContainsKey(types[i]))
                {
                    throw new InjectionException("Signal " + key + " has two values of type " + types[i].Name + "; commands cannot tell them apart");
                }
                payload[types[i]] = values[i];
            }
            var commands = binding.Commands.ToArray();
            if (binding.IsSequence)
            {
                RunInSequence(commands, 0, payload);
            }
            else
            {
                foreach (var type in commands)
                {
                    Make(type, payload).Run(null);
                }
            }
        }

        private void RunInSequence(Type[] commands, int index, Dictionary<Type, object> payload)
        {
            if (index < commands.Length)
            {
                Make(commands[index], payload).Run(() => RunInSequence(commands, index + 1, payload));
            }
        }

        private Command Make(Type type, Dictionary<Type, object> payload)
        {
            var command = (Command)Activator.CreateInstance(type, true);
            ((CrossContextInjectionBinder)injectionBinder).Inject(command, payload);
            return command;
        }
    }

    /// <summary>Binds signals to commands: Bind&lt;TSignal&gt;() makes the signal an injectable
    /// singleton (reusing its binding if there is one), and each dispatch runs the commands.</summary>
    public class SignalCommandBinder : CommandBinder
    {
        public override ICommandBinding Bind<T>()
        {
            if (IsBound(typeof(T)))
            {
                return Bind(typeof(T));
            }
            var binder = (CrossContextInjectionBinder)injectionBinder;
            if (binder.GetBinding(typeof(T), null) == null)
            {
                injectionBinder.Bind<T>().ToSingleton();
            }
            var signal = injectionBinder.GetInstance<T>() as BaseSignal;
            if (signal == null)
            {
                throw new InjectionException(typeof(T).FullName + " is not a Signal");
            }
            var binding = Bind(typeof(T));
            var types = signal.PayloadTypes;
            signal.CommandListener += values => ReactTo(typeof(T), types, values);
            return binding;
        }
    }
}
