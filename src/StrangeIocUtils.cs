using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;

/// <summary>
/// Reaches the bindings of the first StrangeIoC context created (the AppContext) from code that
/// is not injected, such as plain MonoBehaviours.
/// </summary>
public static class StrangeIocUtils
{
    private static IInjectionBinder injectionBinder
    {
        get { return ((CrossContext) Context.firstContext).injectionBinder; }
    }

    public static T GetInstance<T>()
    {
        return injectionBinder.GetInstance<T>();
    }

    public static T GetInstance<T>(object name)
    {
        return injectionBinder.GetInstance<T>(name);
    }

    public static IEventDispatcher GetContextDispatcher()
    {
        return GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
    }
}
