using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

namespace Altalix
{
    /// <summary>
    /// Long-lived command that answers the drop game's requests: hall, game, dialogs, props, the
    /// prize wheel and the sound setting.
    /// </summary>
    public class DropGameCommand : EventCommand
    {
        [Inject] public PopupMediator popupMediator { get; set; }
        [Inject] public DropGameManager dropGameManager { get; set; }
        [Inject] public PlayerManager playerManager { get; set; }
        [Inject] public PrizeWheelManager prizeWheelManager { get; set; }
        [Inject] public SettingManager settingManager { get; set; }
        [Inject] public AdsServiceLike adsService { get; set; }
        [Inject] public GameOptions gameOptions { get; set; }

        private AltalixGame game
        {
            get { return dropGameManager.firstGame; }
        }

        public override void Execute()
        {
            Retain();

            dispatcher.AddListener(AltalixEventType.HallEnterReq, OnHallEnterReq);
            dispatcher.AddListener(AltalixEventType.GameEnterReq, OnGameEnterReq);
            dispatcher.AddListener(AltalixEventType.GamePausedReq, OnGamePausedReq);
            dispatcher.AddListener(AltalixEventType.GameRestartOpenReq, () => popupMediator.OpenPanel(PanelKeys.AltalixGameRestart));
            dispatcher.AddListener(AltalixEventType.GameRestartReq, OnGameRestartReq);
            dispatcher.AddListener(AltalixEventType.GameReviveReq, OnGameReviveReq);
            dispatcher.AddListener(AltalixEventType.GameWinOpenReq, () => popupMediator.OpenPanel(PanelKeys.AltalixGameWin));
            dispatcher.AddListener(AltalixEventType.GameNextMissionReq, () => game.NextMission());
            dispatcher.AddListener(AltalixEventType.PropUseReq, OnPropUseReq);
            dispatcher.AddListener(AltalixEventType.PrizeWheelOpenReq, () => popupMediator.OpenPanel(PanelKeys.AltalixPrizeWheel));
            dispatcher.AddListener(AltalixEventType.PrizeWheelDraw, OnPrizeWheelDraw);
            dispatcher.AddListener(AltalixEventType.SettingSetSoundReq, OnSettingSetSoundReq);
            dispatcher.AddListener(AltalixEventType.SettingGetSoundReq, SendSoundInfo);
            // The saved volume applies to the drop game's sounds, all effects, from the start; the
            // music is the quiz hall's, which starts at full volume.
            AudioPlayer.Instance.effectVolume = settingManager.volume;

            Debug.Log("[DropGame] DropGameCommand Initialized.");
        }

        private void OnHallEnterReq()
        {
            // Nothing is open yet at start, and the registry cannot look up a null key.
            if (popupMediator.currentPanelName != null)
            {
                popupMediator.HidePanel(popupMediator.currentPanelName);
            }
            popupMediator.OpenPanel(PanelKeys.AltalixHall);
            dispatcher.Dispatch(AltalixEventType.PlayerInfo, playerManager.me);
        }

        /// <summary>
        /// From the pause dialog the dialog closes and the game below it waits for a tap.
        /// </summary>
        private void OnGameEnterReq()
        {
            if (PanelKeys.AltalixGamePaused.Equals(popupMediator.topPanelName))
            {
                popupMediator.PopPanel(PanelKeys.AltalixGamePaused);
            }
            else
            {
                popupMediator.OpenPanel(PanelKeys.AltalixGame);
                dispatcher.Dispatch(AltalixEventType.PlayerInfo, playerManager.me);
            }
        }

        private void OnGamePausedReq()
        {
            game.Pause();
            popupMediator.OpenPanel(PanelKeys.AltalixGamePaused);
        }

        /// <summary>
        /// The game restarts first: the game panel, shown again under the closing dialogs, would
        /// otherwise reopen the end dialog for the ended game.
        /// </summary>
        private void OnGameRestartReq()
        {
            game.Restart();
            CloseDialogsOverGame();
        }

        private void OnGameReviveReq()
        {
            adsService.ShowRewarded(AltalixEventType.GameReviveReq, () =>
            {
                game.Revive();
                CloseDialogsOverGame();
            });
        }

        /// <summary>
        /// With the prop in hand the game waits for the block to hit; without, a rewarded ad adds
        /// some.
        /// </summary>
        private void OnPropUseReq(IEvent e)
        {
            var propType = (PropType) e.data;
            if (playerManager.GetPropCount(propType) > 0)
            {
                game.currentPropType = propType;
                game.PrepareToRemove();
                return;
            }

            adsService.ShowRewarded(AltalixEventType.PropUseReq, () =>
            {
                var number = propType == PropType.MinimumHammer ? gameOptions.addAddProp3 : gameOptions.addAddProp4;
                playerManager.AddProp(new PropInfo() {type = propType, number = number});
                playerManager.SavePlayer();
            });
        }

        private void OnPrizeWheelDraw()
        {
            var item = prizeWheelManager.NextRewardItemAndGive();
            playerManager.SavePlayer();
            dispatcher.Dispatch(AltalixEventType.PrizeWheelDrawResult, item);
        }

        private void OnSettingSetSoundReq(IEvent e)
        {
            settingManager.volume = (float) e.data;
            AudioPlayer.Instance.musicVolume = settingManager.volume;
            AudioPlayer.Instance.effectVolume = settingManager.volume;
            SendSoundInfo();
        }

        private void SendSoundInfo()
        {
            dispatcher.Dispatch(AltalixEventType.SettingSoundInfo, settingManager.volume);
        }

        /// <summary>
        /// Pops the dialogs stacked over the game panel, top first.
        /// </summary>
        private void CloseDialogsOverGame()
        {
            while (popupMediator.topPanelName != null && !PanelKeys.AltalixGame.Equals(popupMediator.topPanelName))
            {
                popupMediator.PopPanel(popupMediator.topPanelName);
            }
        }
    }
}
