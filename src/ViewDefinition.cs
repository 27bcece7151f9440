/*
 * Describes a view by name and type. Its prefab holds either a resource path string or a
 * GameObject.
 */
using System;
using strange.framework.api;
using strange.framework.impl;
using UnityEngine;

public class ViewDefinition
{
    public object name;
    public Type type;
    public object prefab;
    
    /// <summary>
    /// Each property casts with "as" and gives null when the prefab holds the other kind.
    /// </summary>
    public string prefabLocation {
        get
        {
            return prefab as string;
        }
    }
    public GameObject prefabObject
    {
        get { return prefab as GameObject; }
    }
}
