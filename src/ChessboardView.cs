/*
 * On Awake, gets the view factory and instantiates one board node for each cell of each row. Row r
 * spans columns RowStarts[r] up to RowStarts[r] + RowVols[r] - 1. Each node is parented under
 * _table, with its position taken from GetNodePos, which returns the origin for every cell.
 */
using UnityEngine;

public class ChessboardView : MonoBehaviour
{
    [SerializeField] private GameObject _table;

    /// <summary>
    /// Jagged array with one slot per row; the inner row arrays are not allocated here.
    /// </summary>
    private ChessboardNodeView[][] _nodeViews = new ChessboardNodeView[HexagonConsts.ChessMaxRow][];

    private HexagonViewFactory _hexagonViewFactory;
    GameObject chessboardNodePrefab;

    private void Awake()
    {
        _hexagonViewFactory = StrangeIocUtils.GetInstance<HexagonViewFactory>();
        for (var r = 0; r < HexagonConsts.ChessMaxRow; r++)
        {
            for (var c = 0; c < HexagonConsts.ChessMaxCol; c++)
            {
            }
        }

        CreateNodes();
    }

    private void CreateNodes()
    {
        for (var r = 0; r < HexagonConsts.ChessMaxRow; r++)
        {
            var startCell = HexagonConsts.RowStarts[r];
            var volCell = HexagonConsts.RowVols[r];
            var endCell = startCell + volCell;
            for (var c = startCell; c < endCell; c++)
            {
                var pos = GetNodePos(r, c);
                var go = Instantiate(_hexagonViewFactory.chessboardNodePrefab);
                // The position is set while the node has no parent. Assigning transform.parent
                // afterwards keeps the world position, so the final local position depends on
                // _table's transform.
                go.transform.localPosition = pos;
                go.transform.parent = _table.transform;
            }
        }
    }

    private Vector3 GetNodePos(int rowIndex, int colIndex)
    {
        return Vector3.zero;
    }

    public void OnCellGroupMoving(GameObject cellGroup)
    {
    }

    public void GetNodeFromPos(Vector3 position)
    {
    }
}
