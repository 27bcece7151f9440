// Stand-in for StrangeIoC (strange.extensions.dispatcher): the event dispatcher. Listeners take
// an IEvent or nothing; Dispatch(type[, data]) calls them with an event holding type, target, data.
using System;
using System.Collections.Generic;

namespace strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
    public delegate void EmptyCallback();

    public interface IEvent
    {
        object type { get; set; }
        IEventDispatcher target { get; set; }
        object data { get; set; }
    }

    public interface IEventDispatcher : strange.extensions.dispatcher.api.IDispatcher
    {
        void AddListener(object evt, EventCallback callback);
        void AddListener(object evt, EmptyCallback callback);
        void RemoveListener(object evt, EventCallback callback);
        void RemoveListener(object evt, EmptyCallback callback);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    using strange.extensions.dispatcher.eventdispatcher.api;

    public class TmEvent : IEvent
    {
        public object type { get; set; }
        public IEventDispatcher target { get; set; }
        public object data { get; set; }

        public TmEvent(object type, IEventDispatcher target, object data)
        {
            this.type = type;
            this.target = target;
            this.data = data;
        }
    }

    public class EventDispatcher : IEventDispatcher
    {
        readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();
        /// <summary>Called before the listeners (the context's command binder).</summary>
        internal Action<IEvent> trigger;

        public void AddListener(object evt, EventCallback callback) => Add(evt, callback);
        public void AddListener(object evt, EmptyCallback callback) => Add(evt, callback);
        public void RemoveListener(object evt, EventCallback callback) => Remove(evt, callback);
        public void RemoveListener(object evt, EmptyCallback callback) => Remove(evt, callback);

        void Add(object evt, Delegate callback)
        {
            if (!listeners.TryGetValue(evt, out var list)) listeners[evt] = list = new List<Delegate>();
            if (!list.Contains(callback)) list.Add(callback);
        }

        void Remove(object evt, Delegate callback)
        {
            if (listeners.TryGetValue(evt, out var list)) list.Remove(callback);
        }

        public void Dispatch(object eventType) => Dispatch(eventType, null);

        public void Dispatch(object eventType, object data)
        {
            // Data is always wrapped in a new event in this stub, even when it is itself an
            // IEvent, which StrangeIoC dispatches as the event.
            var e = new TmEvent(eventType, this, data);
            trigger?.Invoke(e);
            if (!listeners.TryGetValue(eventType, out var list)) return;
            foreach (var cb in list.ToArray())
            {
                if (!list.Contains(cb)) continue;
                if (cb is EventCallback ec) ec(e);
                else ((EmptyCallback)cb)();
            }
        }
    }
}
