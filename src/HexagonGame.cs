/*
 * GetNextCellGroupData builds each new group as a TwoLeft pair of cells with random numbers.
 * ChessboardNode stores one grid position.
 */
using System;

using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// 游戏逻辑管理模块
/// </summary>
public class HexagonGame 
{
    private ChessboardNode[][] chessboard;

    public void Start() {
        
    }

    public CellGroupData GetNextCellGroupData() {
        CellGroupData target = new CellGroupData();
        target.type = BlockGroupShowType.TwoLeft;
        // Random.Range with int arguments excludes the upper bound, so the first cell gets 1 to 3
        // and the second gets 5 to 9. Row, col and state keep their defaults.
        target.items = new CellData[]{new CellData(){num = UnityEngine.Random.Range(1,4)},new CellData(){num = UnityEngine.Random.Range(5,10)}};
        return target;
    }
    
    private  void RandBlock() {
    }

    private void GetRandBlockValuesExTypes() {
    }
    private void getRowColFromPos(Vector3 position) {

    }
    private void InitNodes() {

    }

}
public class ChessboardNode
{
    private Vector2 gridPosition;
}
