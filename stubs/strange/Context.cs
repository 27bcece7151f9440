// Stand-in for StrangeIoC (strange.extensions.context): the context (binders, core bindings,
// mapBindings/postBindings, Launch dispatching ContextEvent.START) and ContextView.
using System;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    /// <summary>CONTEXT_VIEW names the context view's GameObject, CONTEXT_DISPATCHER the context's dispatcher.</summary>
    public enum ContextKeys { CONTEXT_VIEW, CONTEXT_DISPATCHER }

    public enum ContextEvent { START }

    [Flags]
    public enum ContextStartupFlags { AUTOMATIC = 0, MANUAL_MAPPING = 1, MANUAL_LAUNCH = 2 }

    public interface IContext
    {
        void Launch();
        void AddView(object view);
    }

    public interface ICrossContextCapable
    {
        IInjectionBinder injectionBinder { get; set; }
    }
}

namespace strange.extensions.context.impl
{
    using strange.extensions.context.api;

    public class ContextView : MonoBehaviour
    {
        public IContext context { get; set; }
    }

    public class Context : IContext
    {
        /// <summary>The first context created; a later context takes its place once its view is
        /// destroyed or out of the scene (or when this is set back to null).</summary>
        public static IContext firstContext;

        public object contextView { get; set; }

        public Context(object view) : this(view, ContextStartupFlags.AUTOMATIC) { }

        /// <summary>Sets up the binders and, unless MANUAL_MAPPING, maps the bindings; launches unless MANUAL_LAUNCH.</summary>
        public Context(object view, ContextStartupFlags flags)
        {
            if (!(firstContext is Context first) || !InScene(first.contextView)) firstContext = this;
            contextView = view;
            addCoreComponents();
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) != 0) return;
            Start();
            if ((flags & ContextStartupFlags.MANUAL_LAUNCH) == 0) Launch();
        }

        // A view destroyed, or left behind by a scene reset, no longer holds the first context.
        static bool InScene(object view) => view is ContextView v && v != null && Array.IndexOf(UnityEngine.Object.FindObjectsOfType<ContextView>(), v) >= 0;

        /// <summary>Maps the bindings (called by the constructor unless MANUAL_MAPPING).</summary>
        public void Start()
        {
            mapBindings();
            postBindings();
        }

        protected virtual void addCoreComponents() { }
        protected virtual void mapBindings() { }
        protected virtual void postBindings() { }
        public virtual void Launch() { }
        public virtual void AddView(object view) { }
    }

    public class CrossContext : Context, ICrossContextCapable
    {
        public IInjectionBinder injectionBinder { get; set; }

        public CrossContext(object view) : base(view) { }
        public CrossContext(object view, ContextStartupFlags flags) : base(view, flags) { }

        protected override void addCoreComponents()
        {
            injectionBinder = new InjectionBinder();
        }
    }

    public class MVCSContext : CrossContext
    {
        public ICommandBinder commandBinder { get; set; }
        public IMediationBinder mediationBinder { get; set; }
        public IEventDispatcher dispatcher { get; set; }

        public MVCSContext(object view) : base(view) { }
        public MVCSContext(object view, ContextStartupFlags flags) : base(view, flags) { }

        protected override void addCoreComponents()
        {
            base.addCoreComponents();
            var injector = (InjectionBinder)injectionBinder;
            var commands = new CommandBinder(injector);
            var bus = new EventDispatcher { trigger = commands.ReactTo };
            dispatcher = bus;
            commandBinder = commands;
            mediationBinder = new MediationBinder(injector);
            var go = contextView is Component c ? c.gameObject : contextView as GameObject;
            injector.Bind<GameObject>().ToValue(go).ToName(ContextKeys.CONTEXT_VIEW);
            injector.Bind<IEventDispatcher>().ToValue(bus).ToName(ContextKeys.CONTEXT_DISPATCHER);
            // Unnamed: a new local dispatcher for each injection (views).
            injector.Bind<IEventDispatcher>().To<EventDispatcher>();
        }

        public override void Launch() => dispatcher.Dispatch(ContextEvent.START);

        public override void AddView(object view) => ((MediationBinder)mediationBinder).Mediate((MonoBehaviour)view);
    }
}
