/*
 * Once injected, Initialize copies prefabs and skin textures from HexagonSetup.instance and
 * registers each view definition with ViewRegistry. HexagonSetup must therefore have awakened
 * first. The factory then instantiates cell and group prefabs and looks up textures by index for
 * CellView and CellGroupView. BuildGroupSingle wraps one number in a Single group, while
 * BuildGroupTwo instantiates the group prefab and returns its CellGroupView without calling
 * SetGroupData.
 */
using UnityEngine;

public class HexagonViewFactory
{
    GameObject cellPrefab;
    GameObject cellGroupPrefab;

    Texture2D[] numTextures;
    Texture2D[] bgTextures;

    GameObject _chessboardNodePrefab;
    [Inject]
    public ViewRegistry viewRegistry { get; set; }
    /// <summary>
    /// PostConstruct runs after injection, so viewRegistry is already set when the registration
    /// loop runs.
    /// </summary>
    [PostConstruct]
    public void Initialize()
    {
        var setup = HexagonSetup.instance;
        cellPrefab = setup.cellPrefab;
        cellGroupPrefab = setup.cellGroupPrefab;
        numTextures = setup.numberSkins;
        bgTextures = setup.colorSkins;
        _chessboardNodePrefab = setup.chessboardNodePrefab;
        foreach (var viewDef in setup.viewDefinitions)
        {
            // viewDef.type comes from Type.GetType and is null for a name that does not resolve.
            viewRegistry.AddViewDef(viewDef.name, viewDef.type,viewDef.prefab);
        }
        Debug.Log("HexagonViewFactory Initialized ");
    }
    
    public GameObject chessboardNodePrefab
    {
        get { return _chessboardNodePrefab; }
    }

    public Texture GetCellNumTexture(int num)
    {
        // num indexes the array directly, so an out-of-range value throws
        // IndexOutOfRangeException.
        return numTextures[num];
    }

    public Texture GetCellBgTexture(int num)
    {
        return bgTextures[num];
    }

    public GameObject GetCellGroupPrefab(BlockGroupShowType type)
    {
        return HexagonSetup.instance.cellGroupPrefabs[(int) type];
    }

    /// <summary>
    /// 创建一个单块的CellGroupView
    /// </summary>
    public CellGroupView BuildGroupSingle(int num)
    {
        var cellData = new CellData {num = num};
        // The group prefab must carry a CellGroupView on its root object, or the next call throws
        // on null.
        var groupView = UnityEngine.Object.Instantiate(cellGroupPrefab).GetComponent<CellGroupView>();
        groupView.SetGroupData(new CellGroupData {type = BlockGroupShowType.Single, items = new[] {cellData}});
        return groupView;
    }

    /// <summary>
    /// 生产双块
    /// </summary>
    public CellGroupView BuildGroupTwo(BlockGroupShowType showType, int num1, int num2)
    {
        GameObject go = UnityEngine.Object.Instantiate(cellGroupPrefab);
        return go.GetComponent<CellGroupView>();
    }

    public GameObject BuildCellView()
    {
        return UnityEngine.Object.Instantiate(cellPrefab);
    }
}
