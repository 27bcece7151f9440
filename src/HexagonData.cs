/*
 * Plain data holders for single cells, groups of cells, and the player's level, experience, coin
 * and score totals, with a derived experience progress ratio.
 */
using UnityEngine;

//方块定义
public class CellData
{
    public int num;
    public CellState state;
    public int row;
    public int col;
}

//一组方块定义
public class CellGroupData
{
    public BlockGroupShowType type;
    public CellData[] items;
}


//正六边形游戏数据
public class HexagonData
{
    public int level;
    public double exp;
    public double maxExp;

    public double coin = 0;
    public double maxCoin = 0;

    public double score = 0;
    public double bestScore = 0;

    /// <summary>
    /// Returns 0 when maxExp is 0, which avoids a division by zero. Otherwise it clamps to 0..1, so
    /// exp 150 with maxExp 100 gives 1.
    /// </summary>
    public float expRate {
        get {
            if (maxExp == 0)
            {
                return 0;
            }

            return Mathf.Clamp01((float)(exp / maxExp));
        }
    }
}
