using System;

/// <summary>
/// Where views are registered by key: a live view, or a definition to build one from.
/// ViewFactory implements it.
/// </summary>
public interface ViewRegistry
{
    void AddView(object name, object view);

    void AddViewDef(object name, Type type, object prefabOrLocation);
}
