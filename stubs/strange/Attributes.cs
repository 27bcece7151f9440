// Stand-in for StrangeIoC (strange.framework / injector attributes): the global [Inject],
// [PostConstruct] and [Deconstruct] attributes, written from their callers in src/.
using System;

/// <summary>Marks a property (any setter visibility) to be filled by the injection binder, optionally by name.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute
{
    public object name { get; }
    public InjectAttribute() { }
    public InjectAttribute(object name) { this.name = name; }
}

/// <summary>Run once an instance has had its [Inject] properties filled.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute { }

/// <summary>Marks a clean-up method; only the attribute is used here.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class DeconstructAttribute : Attribute { }
