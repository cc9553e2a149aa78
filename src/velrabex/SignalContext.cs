using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using UnityEngine;

namespace velrabex
{
    /// <summary>
    /// MVCS context whose command binder maps signals to commands (SignalCommandBinder), and which
    /// dispatches StartSignal when it launches.
    /// </summary>
    public class SignalContext : MVCSContext
    {
        public SignalContext(MonoBehaviour contextView) : base(contextView)
        {
        }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            injectionBinder.Unbind<ICommandBinder>();
            injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
        }

        public override void Launch()
        {
            base.Launch();
            injectionBinder.GetInstance<StartSignal>().Dispatch();
        }
    }
}
