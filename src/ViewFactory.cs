/*
 * Resolves named views lazily. A cached instance wins. Otherwise the name's ViewDefinition finds a
 * component of its type under the injected context view, or instantiates a prefab, and whatever is
 * found is cached. Definitions and cached views are keyed by arbitrary objects, and registering
 * under an existing name replaces the entry.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using UnityEngine;

public class ViewFactory : ViewRegistry
{
    private readonly IDictionary<object, object> _views = new Dictionary<object, object>();
    private readonly IDictionary<object, ViewDefinition> _viewDefs = new Dictionary<object, ViewDefinition>();

    [Inject(ContextKeys.CONTEXT_VIEW)]
    public GameObject contextView { get; set; }

    public void AddView(object name, object view)
    {
        // Replaces any cached view of the same name; the old object is only dropped from the map,
        // not destroyed.
        _views[name] = view;
    }

    public void RemoveView(object name)
    {
        // Removes only the cache entry, so the next GetView for this name resolves it afresh.
        _views.Remove(name);
    }

    public object GetView(object name)
    {
        // find view in cache
        var result = getViewInBeans(name);
        if (result == null)
        {
            var viewDef = GetViewDef(name);
            // Null when no AddViewDef call registered this name.
            if (viewDef == null)
            {
                Debug.LogWarning($"Not found ViewDefinition {name}");
                return null;
            }

            // find view in contextView first
            result = FindViewByContextView(viewDef.type);
            // find view in resources
            if (result == null) result = CreateViewWithPrefab(viewDef);

            // Failed lookups are not cached, so each later call searches and may instantiate
            // again.
            if (result != null) AddView(name, result);
        }

        return result;
    }

    private object FindViewByContextView(Type viewType)
    {
        if (viewType == null) return null;
        Component result = null;
        // Passing true includes inactive children, so a disabled view already in the scene is
        // still found.
        if (contextView != null) result = contextView.GetComponentInChildren(viewType, true);
        if (result != null) return result;
        return null;
    }

    /// <summary>
    /// An assigned prefab object wins over a resource path. The instance is not parented; if it
    /// lacks a component of the definition's type, it is destroyed and null is returned.
    /// </summary>
    public object CreateViewWithPrefab(ViewDefinition viewDefinition)
    {
        GameObject prefabObj = null;
        if (viewDefinition.prefabObject != null)
            prefabObj = viewDefinition.prefabObject;
        else if (viewDefinition.prefabLocation != null)
            prefabObj = Resources.Load<GameObject>(viewDefinition.prefabLocation);
        if (prefabObj == null)
        {
            Debug.LogWarningFormat("Cant create Prefab for view: {0}.", viewDefinition.name);
            return null;
        }

        var instance = UnityEngine.Object.Instantiate(prefabObj);
        // GetComponent looks only at the instance's root object, not its children.
        var view = instance.GetComponent(viewDefinition.type);
        if (view == null)
        {
            UnityEngine.Object.Destroy(instance);
            return null;
        }
        return view;
    }

    private object getViewInBeans(object name)
    {
        if (name == null) return null;
        if (!_views.ContainsKey(name)) return null;
        return _views[name];
    }

    public ViewDefinition GetViewDef(object name)
    {
        // A null name gets past the cache check but makes ContainsKey here throw
        // ArgumentNullException.
        if (_viewDefs.ContainsKey(name)) return _viewDefs[name];
        return null;
    }

    public void AddViewDef(object name, Type type)
    {
        AddViewDef(name, type, null);
    }

    public void AddViewDef(object name, Type type, object prefabOrLocation)
    {
        var viewDef = new ViewDefinition {name = name, type = type, prefab = prefabOrLocation};
        // Overwrites any earlier definition for this name. A view already cached under the name is
        // still returned first, so the new definition only takes effect after RemoveView.
        _viewDefs[name] = viewDef;
    }
}
