/*
 * Runs the mission quiz screen. OnRegister wires the question option buttons, the close buttons
 * and the result panel buttons to dispatcher requests, and subscribes to mission, player and red
 * gift notifications. Question info and answer results both go to ShowQuestion. It calls
 * ShowResult when the question has been answered or the mission is over; otherwise it fills in the
 * option buttons and starts the question's song. The result panel's ViewShow and ViewClose events
 * drive the native ad show and hide requests. Coin and other player values come from
 * PlayerManager, and the thresholds come from GameOptions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mmo;
using RedGift;
using strange.extensions.dispatcher.eventdispatcher.api;

public class MissionPanelMediator : BasedMediator
{
    private AudioPlayer _audioPlayer;

    [Inject]
    public PopupMediator popupMediator { get; set; }

    [Inject]
    public MissionPanelView view { get; set; }

    [Inject]
    public MissionManager missionManager { get; set; }
    
    [Inject]
    public GameOptions gameOptions { get; set; }
    
    [Inject]
    public PlayerManager playerManager { get; set; }

    public override void OnRegister()
    {
        // Cached once here, because every handler below uses the same player for music and
        // effects.
        _audioPlayer = AudioPlayer.Instance;
        
        AddView(PanelKeys.Mission, view);
        view.Init();
        // Each lambda captures its own optionButton, since a foreach variable is fresh on each
        // pass. The click handler can then find the clicked button's index.
        foreach (var optionButton in view.optionButtons)
        {
            optionButton.onClick.AddListener(() => { OnClickAnswerOption(optionButton); });
        }

        // Unity objects convert to false when null or destroyed, so the main close button is wired
        // only if one is assigned.
        if (view.closeButton)
        {
            view.closeButton.onClick.AddListener(OnCloseButtonClick);
        }
        
        // Back and the result panel's own close button both leave for the hall, like the main
        // close button.
        view.resultPanel.BackButton.onClick.AddListener(OnCloseButtonClick);
        view.resultPanel.closeButton.onClick.AddListener(OnCloseButtonClick);
        view.resultPanel.AgainButton.onClick.AddListener(OnAgainButtonClick);
        view.resultPanel.NextButton.onClick.AddListener(OnNextButtonClick);
        view.resultPanel.NewMissionButton.onClick.AddListener(OnNewMissionButtonClick);
        view.resultPanel.AddDpButton.onClick.AddListener(OnAddDpButtonClick);
        view.resultPanel.AddCoinButton.onClick.AddListener(OnAddCoinButtonClick);

        // Panel.Show dispatches ViewShow, so the ad follows each showing of the result panel. Hide
        // and OnPause both dispatch ViewClose, which removes the ad.
        view.resultPanel.eventDispatcher.AddListener(Panel.ViewShow, () =>
        {
            ShowNativeAd(view.resultPanel.GetNativeAdRect());
        });
        
        view.resultPanel.eventDispatcher.AddListener(Panel.ViewClose, () =>
        {
            HideNativeAd();
        });

        dispatcher.AddListener(NotificationType.PlayerDataLoaded, OnPlayerData);
        dispatcher.AddListener(NotificationType.PlayerDataChanged, OnPlayerData);
        dispatcher.AddListener(NotificationType.MissionEntered, OnMissionEntered);
        dispatcher.AddListener(NotificationType.MissionQuestionInfo, OnMissionQuestionInfo);
        dispatcher.AddListener(NotificationType.MissionAnswerResult, OnMissionAnswerResult);
        
        // Giving up a red gift and closing its view share one handler. That handler restores the
        // ad only while the result panel is still active.
        dispatcher.AddListener(RedGiftEvents.GiveUpReq, OnRedGiftGiveUpReq);
        dispatcher.AddListener(RedGiftEvents.ViewClosing, OnRedGiftGiveUpReq);
        dispatcher.AddListener(RedGiftEvents.BagInfo, OnRedGiftBagInfo);
    }
    
    /// <summary>
    /// The payload is cast to PsRedGiftBag, and its balance is written to the exchange icon after
    /// the icon is shown.
    /// </summary>
    void OnRedGiftBagInfo(IEvent payload)
    {
        var redGiftBag = (PsRedGiftBag) payload.data;
        view.ExchangeIcon.Show();
        view.ExchangeIcon.SetBalance(redGiftBag.balance);
    }
    
    void OnRedGiftGiveUpReq()
    {
        if (view.resultPanel.gameObject.activeInHierarchy)
        {
            ShowNativeAd(view.resultPanel.GetNativeAdRect());
        }
    }

    void ShowNativeAd(Rect nativeAdRect)
    {
        dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, nativeAdRect);
    }

    public void HideNativeAd()
    {
        dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
    }

    void OnAddDpButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionAddDpReq);
    }

    void OnAddCoinButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionAddCoinReq);
    }

    void OnNewMissionButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionStartNew);
    }
    
    void OnAgainButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionAgainQuestionReq);
    }

    void OnNextButtonClick()
    {
        dispatcher.Dispatch(NotificationType.MissionGetQuestionReq);
    }

    /// <summary>
    /// The answer sent is the clicked button's position in optionButtons. For example, the third
    /// button sends 2. Array.IndexOf returns -1 for a button that is not in the array.
    /// </summary>
    void OnClickAnswerOption(Button button)
    {
        var optionIndex = Array.IndexOf(view.optionButtons, button);
        dispatcher.Dispatch(NotificationType.MissionSubmitAnswerReq, optionIndex);
    }

    /// <summary>
    /// Music is stopped and the native ad hidden before the screen is left, so neither stays past
    /// the hall request.
    /// </summary>
    void OnCloseButtonClick()
    {
        _audioPlayer.StopMusic();
        dispatcher.Dispatch(NotificationType.HallEnterReq);
        HideNativeAd();
    }

    

    /// <summary>
    /// Picks the result panel's sprite and visible buttons from the mission type and the question
    /// and player state. For example, a Training mission answered No, with player.coin 5 and
    /// trainingAgainCoin 10, shows only AddCoin, with the end image and the add-coin text.
    /// </summary>
    void ShowResult(Mission mission)
    {
        var question = mission.question;
        var resultView = view.resultPanel;
        resultView.Show();
        resultView.SetMissionNumber(mission.level);
        // The panel is reused, so the add-coin and yes-count texts are hidden first. Each branch
        // then turns back on only the ones it needs.
        resultView.SetAddCoinTextActive(false);
        resultView.SetAddCoinNumberText(gameOptions.adAddCoin.ToString());
        resultView.SetYesQuestionTextActive(false);
        resultView.SetYesQuestionNumberText(mission.questionYesCount.ToString());
        _audioPlayer.StopMusic();
        var player = playerManager.player;

        if (mission.type == MissionType.Training)
        {
            resultView.SetTitleActive(true);
            
            if (question.state == QuestionState.Yes)
            {
                resultView.SetResultImageSource(resultView.ResultYesImage);
                resultView.SetButtonActive(MissionResultView.ButtonType.Next | MissionResultView.ButtonType.Back);
            }
            else if (question.state == QuestionState.No)
            {
                // The player needs at least trainingAgainCoin coins to be offered Again. Otherwise
                // only AddCoin is shown.
                if (player.coin >= gameOptions.trainingAgainCoin)
                {
                    resultView.SetResultImageSource(resultView.ResultNoImage);
                    resultView.SetButtonActive(MissionResultView.ButtonType.Again | MissionResultView.ButtonType.Back);
                }
                else
                {
                    resultView.SetAddCoinTextActive(true);
                    resultView.SetButtonActive(MissionResultView.ButtonType.AddCoin);
                    resultView.SetResultImageSource(resultView.ResultEndImage);
                }
            }
        }
        else if (mission.type == MissionType.Death)
        {
            resultView.SetTitleActive(false);
            var resultRewardCoin = missionManager.GetRewardCoin(mission.questionYesCount);

            if (mission.over)
            {
                // When the mission is over, player.dp above zero offers NewMission. Failing that,
                // a positive dpSupply offers AddDp. With neither, only Back is shown, with the
                // no-dp image.
                if (player.dp > 0)
                {
                    resultView.SetYesQuestionTextActive(true);
                    resultView.SetResultImageSource(resultView.ResultEndImage);
                    // This call must follow SetResultImageSource, because setting the end image
                    // switches the plus-coin display to its image form. This call switches it to
                    // the number showing the reward.
                    resultView.SetPlusCoinNumber(false, resultRewardCoin);
                    resultView.SetButtonActive(MissionResultView.ButtonType.Back | MissionResultView.ButtonType.NewMission);
                }
                else if (player.dpSupply > 0)
                {
                    resultView.SetYesQuestionTextActive(true);
                    resultView.SetResultImageSource(resultView.ResultEndImage);
                    resultView.SetPlusCoinNumber(false, resultRewardCoin);
                    resultView.SetButtonActive(MissionResultView.ButtonType.Back | MissionResultView.ButtonType.AddDp);
                }
                else
                {
                    resultView.SetResultImageSource(resultView.ResultNoDpImage);
                    resultView.SetButtonActive(MissionResultView.ButtonType.Back);
                }
            }
            else
            {
                // A Death mission that is not over shows the end image and lets the player go on
                // with Next.
                resultView.SetYesQuestionTextActive(true);
                resultView.SetResultImageSource(resultView.ResultEndImage);
                resultView.SetButtonActive(MissionResultView.ButtonType.Next | MissionResultView.ButtonType.Back);    
            }
            
        }
    }

    /// <summary>
    /// resultReturn is true only when called from an answer result. It decides the sound effect,
    /// the quest check and the playing flags after the display branch.
    /// </summary>
    void ShowQuestion(Mission mission, bool resultReturn = false)
    {
        var question = mission.question;
        
        // Worked out before branching, so the success or fail effect below follows the question's
        // state.
        var success = question.state == QuestionState.Yes;
        var resultView = view.resultPanel;
        
        // An over mission or an answered question goes to the result panel. Only an unanswered
        // question refreshes the option buttons and music.
        if (mission.over)
        {
            // 任务彻底结束 （死亡之问才会出现）
            ShowResult(mission);
        }
        else if (question.state == QuestionState.No || question.state == QuestionState.Yes)
        {
            // 显示答案结果，简单来当成Over
            ShowResult(mission);
        }
        else
        {
            resultView.Hide();
            
            view.SetMissionNumber(mission.level);
            view.SetProgressValue(mission.progressValue);
            view.SetProgressText(mission.level, mission.maxLevel);

            // One button per option, in order, so optionButtons needs at least
            // question.options.Length entries. Each button's sprite reflects that option's state.
            for (var optionIndex = 0; optionIndex < question.options.Length; optionIndex++)
            {
                var option = question.options[optionIndex];
                if (option.state == QuestionState.No)
                {
                    view.optionButtons[optionIndex].GetComponent<Image>().sprite = view.OptionNoSprite;
                }
                else if (option.state == QuestionState.Yes)
                {
                    view.optionButtons[optionIndex].GetComponent<Image>().sprite = view.OptionYesSprite;
                }
                else
                {
                    view.optionButtons[optionIndex].GetComponent<Image>().sprite = view.OptionIdleSprite;
                }

                view.optionButtons[optionIndex].SetChildText(option.name);
            }

            // The song path is "Audio/Songs/" followed by the question's resPath.
            var path = "Audio/Songs/" + question.answerSong.resPath;
            _audioPlayer.StartPlayMusic(path);
        }

        // The red gift quest check is requested only for a correct answer coming from an answer
        // result.
        if (resultReturn && question.state == QuestionState.Yes)
        {
            dispatcher.Dispatch(RedGiftEvents.CheckQuestStateReq);
        }

        // After an answer result both playing flags are cleared and the effect plays. A fresh
        // question sets both flags.
        if (resultReturn)
        {
            view.playing = false;
            
            _audioPlayer.PlayEffect(success ? _audioPlayer.success : _audioPlayer.fail);
            Player.playing = false;
        }
        else
        {
            view.playing = true;
            Player.playing = true;
        }
    }

    private void OnPlayerData(IEvent e)
    {
        // The payload is cast to Player, and only the coin text is refreshed.
        var player = (Player) e.data;
        view.SetCoinText(player.coin.ToString());
    }

    void OnMissionEntered(IEvent payload)
    {
        var mission = (Mission) payload.data;
        view.titleText.text = mission.titleText;
        view.SetCoinText(playerManager.player.coin.ToString());
        // The mission type's integer value is used as the view's skin id.
        view.SetSkinId((int)mission.type);
    }

    void OnMissionAnswerResult(IEvent e)
    {
        var mission = (Mission) e.data;
        ShowQuestion(mission, true);
    }

    void OnMissionQuestionInfo(IEvent e)
    {
        var mission = (Mission) e.data;
        ShowQuestion(mission, false);
    }
}
