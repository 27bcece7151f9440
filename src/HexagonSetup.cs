/*
 * Scene component that holds the hexagon game's shared assets and view definitions and publishes
 * itself through a static instance set in Awake. Other classes read that instance, so it must have
 * awakened before they initialize. HexagonViewDef pairs a panel key, a type name and a prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HexagonViewDef
{
    [SerializeField]public PanelKeys name;
    [SerializeField]public string typeName;
    [SerializeField] public GameObject prefab;

    public Type type
    {
        get
        {
            // Type.GetType returns null when the name does not resolve, so typeName must be
            // resolvable from here.
            return Type.GetType(typeName);
        }
    }
}

/// <summary>
/// 放到Hierarchy上
/// </summary>
public class HexagonSetup : MonoBehaviour
{
    public static HexagonSetup instance { get; private set; }

    public Texture2D[] numberSkins;
    public Texture2D[] colorSkins;

    public GameObject cellPrefab;
    public GameObject cellGroupPrefab;
    public GameObject[] cellGroupPrefabs;

    public GameObject chessboardNodePrefab;
    public GameObject dropBlockPrefab;
    [SerializeField]public List<HexagonViewDef> viewDefinitions;
    private void Awake()
    {
        // Each Awake overwrites instance, so the last HexagonSetup to awaken is the one others
        // see.
        instance = this;
    }
}
