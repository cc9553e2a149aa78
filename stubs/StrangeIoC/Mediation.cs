// Replaces StrangeIoC's mediation (strange.extensions.mediation.api, .impl): View (registers with
// the nearest context above it, else the first context, and is injected there), Mediator, and the
// mediation binder (Bind<TView>().To<TMediator>()) that injects a view and the views below it and
// adds, injects and registers its mediators.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public enum MediationEvent
    {
        AWAKE,
        DESTROYED
    }

    /// <summary>A MonoBehaviour that the context injects and mediates.</summary>
    public interface IView
    {
        /// <summary>Set once the view has been injected by a context.</summary>
        bool registeredWithContext { get; set; }
    }

    public interface IMediationBinding
    {
        IMediationBinding To<T>();
    }

    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();

        /// <summary>AWAKE injects the view and the unregistered views below it (inactive ones
        /// too) and adds their mediators; DESTROYED tells the view's mediators OnRemove.</summary>
        void Trigger(MediationEvent evt, IView view);
    }
}

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour, IView
    {
        public bool registeredWithContext { get; set; }

        protected virtual void Awake()
        {
            if (!registeredWithContext)
            {
                bubbleToContext(this, true, false);
            }
        }

        protected virtual void Start()
        {
            if (!registeredWithContext)
            {
                bubbleToContext(this, true, true);
            }
        }

        protected virtual void OnDestroy()
        {
            bubbleToContext(this, false, false);
        }

        /// <summary>Hands the view to the context of the nearest ContextView at or above it. With
        /// none found: on finalTry (or when removing a registered view) the first context takes
        /// it; a final try with no context at all throws.</summary>
        protected virtual void bubbleToContext(MonoBehaviour view, bool toAdd, bool finalTry)
        {
            for (var trans = view.transform; trans != null; trans = trans.parent)
            {
                var contextView = trans.GetComponent<ContextView>();
                if (contextView != null && contextView.context != null)
                {
                    Hand(contextView.context, view, toAdd);
                    return;
                }
            }
            if (!toAdd)
            {
                if (registeredWithContext && Context.firstContext != null)
                {
                    Context.firstContext.RemoveView(view);
                }
                return;
            }
            if (finalTry)
            {
                if (Context.firstContext == null)
                {
                    throw new InjectionException("View " + view.GetType().FullName + " on '" + view.gameObject.name +
                        "' found no context: it is not below a ContextView with a context, and no context exists yet");
                }
                Hand(Context.firstContext, view, true);
            }
        }

        private void Hand(IContext context, MonoBehaviour view, bool toAdd)
        {
            if (toAdd)
            {
                context.AddView(view);
                if (view is IView iView)
                {
                    iView.registeredWithContext = true;
                }
            }
            else
            {
                context.RemoveView(view);
            }
        }
    }

    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister()
        {
        }

        public virtual void OnRemove()
        {
        }
    }

    public class MediationBinding : IMediationBinding
    {
        internal readonly List<Type> Mediators = new List<Type>();

        public IMediationBinding To<T>()
        {
            if (!typeof(Mediator).IsAssignableFrom(typeof(T)))
            {
                throw new InjectionException(typeof(T).FullName + " is not a Mediator");
            }
            Mediators.Add(typeof(T));
            return this;
        }
    }

    public class MediationBinder : IMediationBinder
    {
        [Inject]
        public IInjectionBinder injectionBinder { get; set; }

        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();

        public IMediationBinding Bind<T>()
        {
            if (!_bindings.TryGetValue(typeof(T), out var binding))
            {
                binding = new MediationBinding();
                _bindings[typeof(T)] = binding;
            }
            return binding;
        }

        public void Trigger(MediationEvent evt, IView view)
        {
            var mono = (MonoBehaviour)view;
            if (evt == MediationEvent.AWAKE)
            {
                // Views below first (the last found first), then the view itself.
                var below = mono.GetComponentsInChildren<MonoBehaviour>(true);
                for (int i = below.Length - 1; i >= 0; i--)
                {
                    if (below[i] is IView child && !ReferenceEquals(child, view) && !child.registeredWithContext)
                    {
                        child.registeredWithContext = true;
                        Mediate(below[i]);
                    }
                }
                view.registeredWithContext = true;
                Mediate(mono);
            }
            else
            {
                if (_bindings.TryGetValue(mono.GetType(), out var binding))
                {
                    foreach (var type in binding.Mediators)
                    {
                        var mediator = mono.GetComponent(type) as Mediator;
                        if (mediator != null)
                        {
                            mediator.OnRemove();
                        }
                    }
                }
            }
        }

        private void Mediate(MonoBehaviour view)
        {
            var binder = (CrossContextInjectionBinder)injectionBinder;
            binder.Inject(view);
            if (!_bindings.TryGetValue(view.GetType(), out var binding))
            {
                return;
            }
            foreach (var type in binding.Mediators)
            {
                if (view.GetComponent(type) != null)
                {
                    continue;
                }
                var mediator = (Mediator)view.gameObject.AddComponent(type);
                // The mediator's [Inject] property of the view's type gets this view.
                binder.Inject(mediator, new Dictionary<Type, object> { { view.GetType(), view } });
                mediator.OnRegister();
            }
        }
    }
}
