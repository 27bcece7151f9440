/*
 * Connects the drop game's view with the game instance held by dropGameManager and with the
 * context dispatcher. OnRegister turns view button events into dispatched requests or direct game
 * calls, and forwards pointer drag, down and up to the game. Game events update the next block,
 * the column highlight, the score and the hammer state, and context events refresh the player
 * panel, the red gift icon and the game-state overlays. Level-up and red gift popups are not
 * opened right away: they go into popTasks, and each Update releases at most one of them through
 * RunNextPopTask.
 */
using System;
using System.Collections.Generic;
using RedGift;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Altalix
{
    public class AltalixGameMediator : BasedMediator
    {
        [Inject]
        public DropGameView view { private get; set; }

        [Inject]
        public DropGameManager dropGameManager { private get; set; }

        [Inject]
        public PopupMediator popupMediator { private get; set; }

        [Inject]
        public DropProperties dropProperties { get; set; }

        private AltalixGame game;

        /// <summary>
        /// Deferred popup actions, filled by OnPlayerLevelUp and OnRedGiftQuestState and drained in
        /// FIFO order by RunNextPopTask.
        /// </summary>
        private Queue<Action> popTasks = new Queue<System.Action>();

        public override void OnRegister()
        {
            AddView(PanelKeys.AltalixGame, view);
            // Init must run before the listeners below, because it creates
            // view.eventTriggerListener; the drag, down and up hooks would otherwise dereference
            // null.
            view.Init();

            // The prize wheel button is shown or hidden once here, from dropProperties.
            view.SetPrizeWheelEnabled(dropProperties.prizeWheelEnabled);

            // 接收显示/关闭事件
            view.eventDispatcher.AddListener("ViewShow", OnViewShow);
            // 转盘按钮回调
            view.eventDispatcher.AddListener(DropGameView.Events.ClickPause, OnClickPause);
            view.eventDispatcher.AddListener(DropGameView.Events.ClickPrizeWheel, OnClickPrizeWheel);
            view.eventDispatcher.AddListener(DropGameView.Events.ClickTapToPlay, OnClickTapToPlay);
            view.eventDispatcher.AddListener(DropGameView.Events.ClickMinimumHammer, OnClickMinimumHammer);
            view.eventDispatcher.AddListener(DropGameView.Events.ClickCustomHammer, OnClickCustomHammer);

            // The game instance belongs to dropGameManager; the view is attached before Init so
            // Init can use it, and Init runs after the game's listeners below, so the restored
            // score and next block reach the view.
            var game = dropGameManager.firstGame;

            game.gameView = view;
            this.game = game;

            dropGameManager.firstGame = game;
            // These lambdas capture the local game, so they keep calling the same instance even if
            // this.game is later reassigned.
            view.eventTriggerListener.onDrag += (go, data) => game.OnDrag(data);
            view.eventTriggerListener.onDown += (go, data) => game.OnPointerDown(data);
            view.eventTriggerListener.onUp += OnPointerUp;

            game.eventDispatcher.AddListener(AltalixEventType.GamingNextBlockUpdated, e =>
            {
                // The payload must be a boxed int, or the cast throws InvalidCastException.
                var nextBlockNum = (int)e.data;
                view.SetNextBlockNum(nextBlockNum);
            });

            game.eventDispatcher.AddListener(AltalixEventType.GamingShootingBlockRunning, e =>
            {
                var block = (BlockData)e.data;
                view.HighlightBgColumn(block.col);
            });
            // This uses the parameterless listener overload and only rereads game.gameState
            // through OnGameInfo, so the event data is ignored.
            game.eventDispatcher.AddListener(AltalixEventType.GameStateChanged, () => OnGameInfo());
            game.eventDispatcher.AddListener(AltalixEventType.GamingScoreChanged, e =>
            {
                long score = (long)e.data;
                view.SetScore(score);
            });

            game.eventDispatcher.AddListener(AltalixEventType.GamingAfterMerge, e =>
            {
                // After every merge, the red gift module is asked to check quests. That check may
                // lead to a QuestState event and a queued popup.
                contextDispatcher.Dispatch(RedGiftEvents.CheckQuestAndShowReq);
            });

            game.eventDispatcher.AddListener(AltalixEventType.GamingTableBlockChanged, OnGamingTableBlockChanged);
            game.Init();

            dispatcher.AddListener(AltalixEventType.PlayerInfo, OnPlayerDataChanged);
            dispatcher.AddListener(AltalixEventType.PlayerLevelUp, OnPlayerLevelUp);
            // 游戏流程控制
            dispatcher.AddListener(AltalixEventType.GameInfo, OnGameInfo);

            dispatcher.AddListener(RedGiftEvents.BagInfo, OnRedGiftBagInfo);
            dispatcher.AddListener(RedGiftEvents.QuestState, OnRedGiftQuestState);
        }

        private void OnRedGiftBagInfo(IEvent payload)
        {
            var bag = (PsRedGiftBag)payload.data;
            // Every bag update shows the icon, sets the balance and restarts its animation,
            // whatever the balance is.
            view.exchangeIcon.Show();
            view.exchangeIcon.SetBalance(bag.balance);
            view.exchangeIcon.SetAnimationPlay(true);
        }

        private void OnViewShow()
        {
            // When the panel reopens, the overlay for the current state is applied again, so the
            // panel does not show a stale one.
            OnGameInfo();
        }

        /// <summary>
        /// 游戏流程状态协调
        /// </summary>
        private void OnGameInfo()
        {
            // States without a case leave the view unchanged.
            switch (game.gameState)
            {
                case DropGameState.TouchToPlay:
                    view.ShowTapToPlay();
                    view.HideReadyToUse();
                    break;
                case DropGameState.End:
                    // Each call made while in End opens the end panel through popupMediator and
                    // writes the final score into it.
                    GameEndView gameEndView = (GameEndView)popupMediator.OpenPanel(PanelKeys.AltalixGameEnd);
                    gameEndView.SetScore(game.score);
                    break;
                case DropGameState.Playing:
                    view.HideTapToPlay();
                    view.HideReadyToUse();
                    view.SetHammersSelected(false);
                    break;
                case DropGameState.PrepareToRemove:
                    var minBlockNum = game.GetTableMinBlockNum();
                    // The prop panel shows the active prop type with the table's smallest block
                    // number, and only that prop's button is highlighted.
                    view.ShowReadyToUseProp(game.currentPropType, minBlockNum);
                    view.SetHammerSelected(game.currentPropType, true);
                    break;
            }
        }

        private void OnGamingTableBlockChanged()
        {
            // The minimum hammer is usable only with two or more blocks on the table. With exactly
            // one block it is disabled and its blockNum keeps its old value.
            var enabled = game.GetTableBlockCount() > 1;
            view.SetMinimumHammerEnabled(enabled);
            if (enabled)
            {
                int blockNum = game.GetTableMinBlockNum();
                view.minimumHammer.blockNum = blockNum;
            }
        }

        /// <summary>
        /// 玩家信息变化
        /// </summary>
        /// <param name="e"></param>
        private void OnPlayerDataChanged(IEvent e)
        {
            Player data = (Player)e.data;
            view.SetBeginLevel(data.level);
            view.SetEndLevel(data.level + 1);
            // Multiplying by 1f makes this a float division, so exp 30 of maxExp 120 gives a bar
            // value of 0.25.
            view.SetExpProgress(data.exp * 1f / data.maxExp);
            // prop3Count feeds the minimum hammer and prop4Count the custom hammer, the same
            // mapping PlayerManager.GetPropCount uses.
            view.minimumHammer.propNum = data.prop3Count;
            view.customHammer.propNum = data.prop4Count;
            view.SetBestScore(data.bestScore);
        }

        private void OnPlayerLevelUp(IEvent payload)
        {
            // The popup is deferred. The payload's player is read only when RunNextPopTask runs
            // the task, which pauses the game a second time before opening it.
            popTasks.Enqueue(() =>
            {
                game.Pause();
                Player player = (Player)payload.data;
                LevelUpView levelUpView = (LevelUpView)popupMediator.OpenPanel(PanelKeys.AltalixLevelUp);
                levelUpView.SetPlayerLevel(player.level);
            });
        }

        // 按钮点击 ------------------------------------------------

        private void OnClickPause()
        {
            // Only a request is dispatched here; unlike the prize wheel handler, the game is not
            // paused directly.
            dispatcher.Dispatch(AltalixEventType.GamePausedReq);
        }

        private void OnClickPrizeWheel()
        {
            // The game is paused before the prize wheel request, so play stops even before the
            // wheel opens.
            game.Pause();
            dispatcher.Dispatch(AltalixEventType.PrizeWheelOpenReq);
        }

        private void OnClickMinimumHammer()
        {
            // Both hammer buttons send the same PropUseReq event, and the PropType payload tells
            // them apart.
            dispatcher.Dispatch(AltalixEventType.PropUseReq, PropType.MinimumHammer);
        }

        private void OnClickCustomHammer()
        {
            dispatcher.Dispatch(AltalixEventType.PropUseReq, PropType.CustomHammer);
        }

        private void OnClickTapToPlay()
        {
            game.Resume();
        }

        private void OnPointerUp(GameObject go, PointerEventData data)
        {
            game.OnPointerUp(data);
        }

        private void OnRedGiftQuestState(IEvent payload)
        {
            ScRedGiftQuestState quest = (ScRedGiftQuestState)payload.data;
            // Only stateCode 0 queues the accept popup; any other code is ignored.
            if (quest.stateCode == 0)
            {
                popTasks.Enqueue(() => dispatcher.Dispatch(RedGiftEvents.AcceptOpenReq));
            }
        }

        public void Update()
        {
            // The game is advanced before popups are considered, so a merge that starts this frame
            // already blocks the queue.
            game?.Update();
            RunNextPopTask();
        }

        public void RunNextPopTask()
        {
            // Popups wait while a merge is in progress, so the board is never interrupted halfway
            // through a merge.
            if (popTasks.Count == 0 || game.isDoingMerge)
            {
                return;
            }

            // A task is dequeued only while the game is playing. Since each task's run pauses the
            // game, the next queued popup waits until play resumes, for example through tap to
            // play.
            if (game.isPlaying)
            {
                game.Pause();

                // The null-conditional skips a null entry, which is still removed from the queue.
                popTasks.Dequeue()?.Invoke();
            }
        }
    }
}
