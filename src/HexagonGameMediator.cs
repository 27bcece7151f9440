/*
 * Connects HexagonGameView to the game logic. OnRegister registers the view under its panel key
 * and initializes it, then subscribes to its button events and to player-data notifications.
 * Refresh asks HexagonGame for the next group data and rebuilds the spawn group, while hammer and
 * spawn both swap the spawn group's cells. A HexagonData change pushes coin, level range, score
 * and experience rate into the view.
 */
using UnityEngine;

public class HexagonGameMediator : BasedMediator
{
    [Inject]
    public HexagonGameView view { get; set; }

    [Inject]
    public HexagonViewFactory hexagonViewFactory { get; set; }

    HexagonGame _hexagonGame = new HexagonGame();

    public override void OnRegister()
    {
        AddView(PanelKeys.HexagonGame, view);
        // Init hooks the buttons to view.eventDispatcher, and the listeners added next receive
        // those dispatched events.
        view.Init();
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickRefresh, OnClickRefresh);
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickSpawn, OnClickSpawn);
        view.eventDispatcher.AddListener(HexagonGameView.Events.ClickHammer, OnClickHammer);
        dispatcher.AddListener(NotificationType.PlayerDataChanged, this.OnPlayerDataChanged);
    }

    void OnPlayerDataChanged(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
    {
        // Only a HexagonData payload is for this board; the quiz sends its Player on this event.
        if (!(payload.data is HexagonData data))
        {
            return;
        }
        view.SetCoin(data.coin);
        view.SetBeginLevel(data.level);
        // The end label is always one above the current level; for example, level 4 shows 4 to 5.
        view.SetEndLevel(data.level + 1);
        view.SetScore(data.score);
        view.SetExpRate(data.expRate);
    }
    
    private void OnClickHammer()
    {
        view.spawnCellGroup?.SwapBlock();
    }

    private void OnClickSpawn()
    {
        view.spawnCellGroup?.SwapBlock();
    }

    private void OnClickRefresh()
    {
        var cellGroup = _hexagonGame.GetNextCellGroupData();
        // Unlike the hammer and spawn handlers, this has no null check, so a missing
        // spawnCellGroup throws.
        view.spawnCellGroup.SetGroupData(cellGroup);
    }
}
