// Stand-in for StrangeIoC (strange.extensions.injector): the injection binder. Bind<T>() then
// To<C>() / ToValue(v) / ToSingleton() / ToName(n); instances get their [Inject] properties
// filled, then their [PostConstruct] methods run.
using System;
using System.Collections.Generic;
using System.Reflection;
using strange.framework.api;
using strange.framework.impl;

namespace strange.extensions.injector.api
{
    public interface IInjectionBinding : IBinding
    {
        IInjectionBinding To<T>();
        IInjectionBinding ToValue(object value);
        IInjectionBinding ToSingleton();
        IInjectionBinding ToName(object name);
    }

    public interface IInjectionBinder
    {
        IInjectionBinding Bind<T>();
        IInjectionBinding GetBinding<T>();
        IInjectionBinding GetBinding<T>(object name);
        T GetInstance<T>();
        T GetInstance<T>(object name);
        object GetInstance(Type type);
        object GetInstance(Type type, object name);
        object Inject(object target);
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector.api;

    public class InjectionBinding : Binding, IInjectionBinding
    {
        internal Type type;
        internal object instance;
        internal bool hasInstance, singleton, injected;

        public IInjectionBinding To<T>() { type = typeof(T); return this; }
        public IInjectionBinding ToValue(object value) { instance = value; hasInstance = singleton = true; return this; }
        public IInjectionBinding ToSingleton() { singleton = true; return this; }
        public IInjectionBinding ToName(object name) { this.name = name; return this; }
    }

    public class InjectionBinder : IInjectionBinder
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The latest binding of a (type, name) wins.
        readonly List<InjectionBinding> bindings = new List<InjectionBinding>();

        public IInjectionBinding Bind<T>()
        {
            var b = new InjectionBinding { key = typeof(T), type = typeof(T) };
            bindings.Add(b);
            return b;
        }

        InjectionBinding Find(Type type, object name)
        {
            for (int i = bindings.Count - 1; i >= 0; i--)
                if ((Type)bindings[i].key == type && Equals(bindings[i].name, name)) return bindings[i];
            return null;
        }

        public IInjectionBinding GetBinding<T>() => Find(typeof(T), null);
        public IInjectionBinding GetBinding<T>(object name) => Find(typeof(T), name);
        public T GetInstance<T>() => (T)GetInstance(typeof(T), null);
        public T GetInstance<T>(object name) => (T)GetInstance(typeof(T), name);
        public object GetInstance(Type type) => GetInstance(type, null);

        public object GetInstance(Type type, object name)
        {
            var b = Find(type, name);
            if (b == null)
                throw new InvalidOperationException("InjectionBinder has no binding for " + type.FullName + (name != null ? " named " + name : ""));
            if (b.hasInstance)
            {
                // A value (or a singleton already made) is injected once, when first fetched.
                if (!b.injected) { b.injected = true; Inject(b.instance); }
                return b.instance;
            }
            // Only a parameterless constructor, public or not, is used here, so a type without one
            // fails, whereas StrangeIoC fills constructor parameters from its bindings.
            var o = Activator.CreateInstance(b.type, true);
            if (b.singleton) { b.instance = o; b.hasInstance = b.injected = true; }
            return Inject(o);
        }

        public object Inject(object target) => Inject(target, null);

        /// <summary>Fills [Inject] properties (unnamed ones of an extra's exact type get that value), then runs [PostConstruct], base classes first.</summary>
        internal object Inject(object target, IDictionary<Type, object> extras)
        {
            if (target == null) return null;
            var chain = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var p in t.GetProperties(All))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a == null) continue;
                    object v = null;
                    if (a.name != null || extras == null || !extras.TryGetValue(p.PropertyType, out v))
                        v = GetInstance(p.PropertyType, a.name);
                    p.SetValue(target, v);
                }
            foreach (var t in chain)
                foreach (var m in t.GetMethods(All))
                    if (m.IsDefined(typeof(PostConstructAttribute)) && m.GetParameters().Length == 0)
                        m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return target;
        }
    }
}
