using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for the hexagon game screen that turns button clicks into Events on its eventDispatcher.
/// It exposes setters that write values into its texts, progress bar and goal cell. Init must run
/// once before use: it hooks up the hammer, refresh and spawn buttons and resets the displays,
/// setting the goal to 8 and everything else to 0. Level labels shrink as their text grows longer.
/// </summary>
public class HexagonGameView : Panel
{
    public enum Events
    {
        ClickHammer,
        ClickRefresh,
        ClickSpawn,
    }
    
    public ProgressBar ProgressBar;

    public Button HammerButton;

    public Button RefreshButton;

    public GameObject Spawn;

    public Text BeginLevelText;
    public Text EndLevelText;
    public Text CoinText;
    public Text BestScoreText;
    public Text ScoreText;

    public GameObject GoalCell;

    public ChessboardView ChessboardView;
    public CellGroupView spawnCellGroup;

    public void Init()
    {
        HammerButton.onClick.AddListener(() => { eventDispatcher.Dispatch(Events.ClickHammer); });
        
        RefreshButton.onClick?.AddListener(() => { eventDispatcher.Dispatch(Events.ClickRefresh); });

        // Spawn is a plain GameObject, so its Button component is fetched here to hook the click.
        Spawn.GetComponent<Button>()?.onClick?.AddListener(() => { eventDispatcher.Dispatch(Events.ClickSpawn); });

        SetGoalNum(8);
        SetScore(0);
        SetBestScore(0);
        SetCoin(0);
        SetBeginLevel(0);
        SetEndLevel(0);
        SetExpRate(0);
    }

    private void SetSkinId(int skinId)
    {
    }


    private void SetGoalNum(int num)
    {
        // The CellView num setter creates cell data if needed, and the texture changes on that
        // cell's next Update.
        GoalCell.GetComponent<CellView>().num = num;
    }

    /// <summary>
    /// Setters take object and format it through interpolation, so any value's ToString result is
    /// shown.
    /// </summary>
    public void SetCoin(object value)
    {
        CoinText.text = $"{value}";
    }

    public void SetScore(object value)
    {
        ScoreText.text = $"{value}";
    }

    public void SetBestScore(object value)
    {
        BestScoreText.text = $"{value}";
    }

    public void SetBeginLevel(object value)
    {
        SetLevelValue(BeginLevelText, value);
    }

    public void SetEndLevel(object value)
    {
        SetLevelValue(EndLevelText, value);
    }

    public void SetExpRate(float value)
    {
        ProgressBar.value = value;
    }

    void SetLevelValue(Text textObj, object value)
    {
        // Unity's bool conversion returns early for an unassigned or destroyed Text; a null value
        // would still throw in ToString below.
        if (!textObj)
        {
            return;
        }

        // Scale depends on text length: up to 2 characters stay at 1, 3 characters give 0.7 and 4
        // or more give 0.6. For example, 100 shows at 0.7 and 1000 at 0.6.
        var len = value.ToString().Length;
        var scale = 1f;
        if (len > 3)
        {
            scale = 0.6f;
        }
        else if (len > 2)
        {
            scale = 0.7f;
        }

        textObj.text = $"{value}";
        textObj.transform.localScale = Vector3.one * scale;
    }


    public void SetSpawnCellGroup(GameObject groupObject)
    {
    }

    private void OnRefreshButtonClick()
    {
    }

    private void OnBuildChessButtonClick()
    {
    }

    Vector2 GetCellPos(int rowIndex, int colIndex)
    {
        // Returns (0, 0) for any row and column, because the zero vector is scaled component-wise.
        return Vector2.zero * new Vector2(50, 50);
    }


    private void UpdateVisuals()
    {
    }


    int[] _rowMaxVol = {4, 5, 6, 7, -6, -5, -4};
    int _chessMaxRow = HexagonConsts.ChessMaxRow;
    int _chessMaxCol = HexagonConsts.ChessMaxCol;
}
