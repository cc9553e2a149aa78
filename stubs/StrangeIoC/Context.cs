// Replaces StrangeIoC's contexts (strange.extensions.context.api, .impl): IContext, ContextKeys,
// Context (firstContext, contextView, the start sequence run by the constructor), MVCSContext
// (injectionBinder, commandBinder, mediationBinder, views that arrive early are kept until
// postBindings) and ContextView, the MonoBehaviour that holds the context.
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    /// <summary>Names of the context's own bindings.</summary>
    public enum ContextKeys
    {
        /// <summary>The context view's GameObject.</summary>
        CONTEXT_VIEW
    }

    public interface IContext
    {
        /// <summary>Injects the view and mediates it (kept until the bindings are done).</summary>
        void AddView(object view);

        /// <summary>Tells the view's mediators OnRemove.</summary>
        void RemoveView(object view);

        /// <summary>Called when the context view goes.</summary>
        void OnRemove();
    }
}

namespace strange.extensions.context.impl
{
    public class Context : IContext
    {
        /// <summary>The first context made (while its context view lives); views that find no
        /// context above them register here.</summary>
        public static IContext firstContext;

        static Context()
        {
            Engine.Resetting += () => firstContext = null;
        }

        /// <summary>Runs the whole start: addCoreComponents, instantiateCoreComponents,
        /// mapBindings, postBindings, Launch.</summary>
        public Context(object view)
        {
            var first = firstContext as Context;
            if (first == null || first.contextView as UnityEngine.Object == null)
            {
                firstContext = this;
            }
            contextView = view;
            addCoreComponents();
            instantiateCoreComponents();
            mapBindings();
            postBindings();
            Launch();
        }

        /// <summary>The context view (MVCSContext: its GameObject).</summary>
        public object contextView { get; set; }

        /// <summary>The last step of the start.</summary>
        public virtual void Launch()
        {
        }

        protected virtual void addCoreComponents()
        {
        }

        protected virtual void instantiateCoreComponents()
        {
        }

        protected virtual void mapBindings()
        {
        }

        protected virtual void postBindings()
        {
        }

        public virtual void AddView(object view)
        {
        }

        public virtual void RemoveView(object view)
        {
        }

        public virtual void OnRemove()
        {
            if (firstContext == this)
            {
                firstContext = null;
            }
        }
    }

    /// <summary>A context with injection, command and mediation binders. The binders are bound in
    /// addCoreComponents and fetched in instantiateCoreComponents, so an override of
    /// addCoreComponents can rebind one (e.g. ICommandBinder to SignalCommandBinder).</summary>
    public class MVCSContext : Context
    {
        private readonly List<MonoBehaviour> _viewCache = new List<MonoBehaviour>();
        private bool _viewsReady;

        /// <summary>Holds the view's GameObject as the context view.</summary>
        public MVCSContext(MonoBehaviour view) : base(view.gameObject)
        {
        }

        // Set by the initializer, which runs before the base constructor starts the context.
        public ICrossContextInjectionBinder injectionBinder { get; } = new CrossContextInjectionBinder();

        public ICommandBinder commandBinder { get; set; }

        public IMediationBinder mediationBinder { get; set; }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
            injectionBinder.Bind<ICommandBinder>().To<CommandBinder>().ToSingleton();
            injectionBinder.Bind<IMediationBinder>().To<MediationBinder>().ToSingleton();
        }

        protected override void instantiateCoreComponents()
        {
            base.instantiateCoreComponents();
            injectionBinder.Bind<GameObject>().ToValue(contextView).ToName(ContextKeys.CONTEXT_VIEW);
            commandBinder = injectionBinder.GetInstance<ICommandBinder>();
            mediationBinder = injectionBinder.GetInstance<IMediationBinder>();
        }

        /// <summary>Mediates the views that arrived before, then the context view itself with
        /// every view below it that is not registered yet.</summary>
        protected override void postBindings()
        {
            base.postBindings();
            _viewsReady = true;
            var early = _viewCache.ToArray();
            _viewCache.Clear();
            foreach (var view in early)
            {
                if (view != null)
                {
                    mediationBinder.Trigger(MediationEvent.AWAKE, (IView)view);
                }
            }
            var root = (contextView as GameObject).GetComponent<ContextView>();
            if (root != null)
            {
                mediationBinder.Trigger(MediationEvent.AWAKE, root);
            }
        }

        public override void AddView(object view)
        {
            var mono = (MonoBehaviour)view;
            if (_viewsReady)
            {
                mediationBinder.Trigger(MediationEvent.AWAKE, (IView)mono);
            }
            else if (!_viewCache.Contains(mono))
            {
                _viewCache.Add(mono);
            }
        }

        public override void RemoveView(object view)
        {
            var mono = (MonoBehaviour)view;
            if (!_viewCache.Remove(mono) && _viewsReady)
            {
                mediationBinder.Trigger(MediationEvent.DESTROYED, (IView)mono);
            }
        }
    }

    /// <summary>The MonoBehaviour on the root of a context's hierarchy; holds the context.</summary>
    public class ContextView : MonoBehaviour, IView
    {
        public IContext context { get; set; }

        public bool registeredWithContext { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null)
            {
                context.OnRemove();
            }
        }
    }
}
