// Stand-in for StrangeIoC (strange.extensions.command): commands bound to events. Each dispatch
// of a bound event creates the command, injects it (its event too) and runs Execute.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.framework.impl;

namespace strange.extensions.command.api
{
    public interface ICommand
    {
        bool retain { get; }
        void Execute();
        void Retain();
    }

    public interface ICommandBinding : strange.framework.api.IBinding
    {
        ICommandBinding To<T>();
        ICommandBinding Once();
    }

    public interface ICommandBinder
    {
        ICommandBinding Bind(object trigger);
        void Unbind(object trigger);
    }
}

namespace strange.extensions.command.impl
{
    using strange.extensions.command.api;

    public class Command : ICommand
    {
        public bool retain { get; private set; }
        public virtual void Execute() { }
        /// <summary>Keeps the command alive (held by its binder) after Execute.</summary>
        public void Retain() { retain = true; }
    }

    public class EventCommand : Command
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public IEvent evt { get; set; }
    }

    public class CommandBinding : Binding, ICommandBinding
    {
        internal bool once;
        public ICommandBinding To<T>() { values.Add(typeof(T)); return this; }
        public ICommandBinding Once() { once = true; return this; }
    }

    public class CommandBinder : ICommandBinder
    {
        readonly InjectionBinder injector;
        readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
        readonly List<ICommand> retained = new List<ICommand>();

        public CommandBinder(InjectionBinder injector) { this.injector = injector; }

        public ICommandBinding Bind(object trigger)
        {
            if (!bindings.TryGetValue(trigger, out var b)) bindings[trigger] = b = new CommandBinding { key = trigger };
            return b;
        }

        public void Unbind(object trigger) => bindings.Remove(trigger);

        internal void ReactTo(IEvent e)
        {
            if (!bindings.TryGetValue(e.type, out var b)) return;
            if (b.once) Unbind(e.type);
            foreach (Type t in b.values.ToArray())
            {
                var cmd = (ICommand)Activator.CreateInstance(t, true);
                injector.Inject(cmd, new Dictionary<Type, object> { { typeof(IEvent), e } });
                cmd.Execute();
                // Retained commands stay in this list, since nothing here releases them, whereas
                // StrangeIoC's Release hands a retained command back to its binder.
                if (cmd.retain) retained.Add(cmd);
            }
        }
    }
}
