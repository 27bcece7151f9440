/// <summary>
/// Holds three seven-entry per-row integer tables, one entry per ChessMaxRow row, plus row and
/// column limits of seven.
/// </summary>
public  class HexagonConsts
{
    public static readonly int[] RowMaxVol = new int[]{4,5,6,7,-6,-5,-4};
    public static readonly int[] RowStarts = new int[]{0,0,0,0,1,2,3};
    public static readonly int[] RowVols = new int[]{4,5,6,7,6,5,4};
    public const int ChessMaxRow =7;
    public const int ChessMaxCol = 7;
}
