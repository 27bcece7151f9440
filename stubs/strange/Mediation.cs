// Stand-in for StrangeIoC (strange.extensions.mediation): views register with their context from
// Awake/Start; the context injects the view, adds each bound mediator to the view's GameObject,
// injects it (with the view) and calls OnRegister.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.framework.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public interface IView
    {
        bool requiresContext { get; set; }
        bool registeredWithContext { get; set; }
        bool autoRegisterWithContext { get; }
    }

    public interface IMediationBinding : strange.framework.api.IBinding
    {
        IMediationBinding To<T>();
    }

    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
    }
}

namespace strange.extensions.mediation.impl
{
    using strange.extensions.mediation.api;

    public class View : MonoBehaviour, IView
    {
        bool _requiresContext = true, _autoRegister = true, _registered;

        public bool requiresContext { get => _requiresContext; set => _requiresContext = value; }
        public virtual bool autoRegisterWithContext { get => _autoRegister; set => _autoRegister = value; }
        public bool registeredWithContext { get => _registered; set => _registered = value; }

        protected virtual void Awake()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, false);
        }

        protected virtual void Start()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, true);
        }

        /// <summary>Registers with the context of the nearest ContextView above; on the final try,
        /// with the first context created.</summary>
        protected virtual void bubbleToContext(MonoBehaviour view, bool toAdd, bool finalTry)
        {
            // In this stub a removal (toAdd false) does nothing. StrangeIoC's View removes itself
            // from its context here, calling this from OnDestroy, which this stub does not have.
            if (!toAdd) return;
            IContext context = null;
            for (var t = view.transform.parent; t != null && context == null; t = t.parent)
            {
                var cv = t.GetComponent<ContextView>();
                if (cv != null) context = cv.context;
            }
            if (context == null && finalTry && requiresContext) context = Context.firstContext;
            if (context == null)
            {
                // StrangeIoC throws a MediationException when no context is found; this stub
                // throws InvalidOperationException.
                if (finalTry && requiresContext) throw new InvalidOperationException("A view found no context: " + view);
                return;
            }
            registeredWithContext = true;
            context.AddView(view);
        }
    }

    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister() { }
    }

    public class EventMediator : Mediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
    }

    public class MediationBinding : Binding, IMediationBinding
    {
        public IMediationBinding To<T>() { values.Add(typeof(T)); return this; }
    }

    public class MediationBinder : IMediationBinder
    {
        readonly InjectionBinder injector;
        readonly List<MediationBinding> bindings = new List<MediationBinding>();

        public MediationBinder(InjectionBinder injector) { this.injector = injector; }

        public IMediationBinding Bind<T>()
        {
            var b = new MediationBinding { key = typeof(T) };
            bindings.Add(b);
            return b;
        }

        internal void Mediate(MonoBehaviour view)
        {
            injector.Inject(view);
            var viewType = view.GetType();
            foreach (var b in bindings.ToArray())
            {
                var bound = (Type)b.key;
                if (!bound.IsAssignableFrom(viewType)) continue;
                var extras = new Dictionary<Type, object> { [bound] = view, [viewType] = view };
                foreach (Type mt in b.values)
                {
                    var m = (Mediator)view.gameObject.AddComponent(mt);
                    injector.Inject(m, extras);
                    m.OnRegister();
                }
            }
        }
    }
}
