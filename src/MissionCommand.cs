/*
 * Retained command that handles mission requests: entering, restarting, fetching questions,
 * submitting and retrying answers, and ad-funded top-ups. Each handler calls MissionManager and
 * then dispatches the mission, most of them through HandleMissionGetQuestionReq, which broadcasts
 * MissionQuestionInfo. The mission type stored on entry is the one the restart handlers use again.
 */
using UnityEngine;
using strange.extensions.command.impl;

public class MissionCommand : EventCommand
{
    #region inject

    [Inject] public GameOptions gameOptions { get; set; }
    [Inject] public PlayerManager playerManager { get; set; }
    [Inject] public MissionManager missionManager { get; set; }
    [Inject] public PopupMediator popupMediator { get; set; }
    [Inject] public AdsServiceLike adsService { get; set; }

    #endregion

    public override void Execute()
    {
        // Retain keeps this command alive after Execute returns, so the listeners added below keep
        // firing.
        Retain();

        // Lobby Request Enter Room
        dispatcher.AddListener(NotificationType.MissionEnterReq, HandleMissionEnterReq);

        dispatcher.AddListener(NotificationType.MissionStartNew, HandleMissionStartAgain);

        dispatcher.AddListener(NotificationType.MissionGetQuestionReq, HandleMissionGetQuestionReq);
        dispatcher.AddListener(NotificationType.MissionSubmitAnswerReq, HandleMissionSubmitAnswer);
        dispatcher.AddListener(NotificationType.MissionAgainQuestionReq, HandleMissionAgainReq);

        dispatcher.AddListener(NotificationType.MissionAddDpReq, HandleMissionAddDpReq);
        dispatcher.AddListener(NotificationType.MissionAddCoinReq, HandleMissionAddCoinReq);

        Debug.Log($"[Mission] MissionCommand Initialized.");
    }

    private void HandleMissionAddDpReq()
    {
        Debug.Log($"[Mission] OnMissionAddDpReq.");

        // With no supply left only a toast is shown; otherwise the rewarded ad callback adds
        // remaining times and restarts a mission of the current type.
        if (playerManager.player.dpSupply <= 0)
        {
            ToastUtils.ShowToast("剩余补充次数不足");
        }
        else
        {
            adsService.ShowRewarded(EventSource.AddDpAd, () =>
            {
                // 任务
                missionManager.AddRemainingTimes();
                HandleMissionStartAgain();
            });
        }
    }

    private void HandleMissionAddCoinReq()
    {
        Debug.Log($"[Mission] OnMissionAddCoinReq.");

        // Coins are added only in the ad callback, as gameOptions.adAddCoin, and the current
        // question is then broadcast again.
        adsService.ShowRewarded(EventSource.AddCoinAd, () =>
        {
            playerManager.AddCoin(gameOptions.adAddCoin, EventSource.AddCoinAd);
            HandleMissionGetQuestionReq();
        });
    }

    private void HandleMissionEnterReq(strange.extensions.dispatcher.eventdispatcher.api.IEvent e)
    {
        Debug.Log($"[Mission] onMissionRequestEnter. {e.data}");
        // e.data must be a boxed MissionType; it is stored first so that HandleMissionStartAgain
        // later restarts this same type.
        var missionType = (MissionType) e.data;
        missionManager.currentMissionType = missionType;
        popupMediator.OpenPanel(PanelKeys.Mission);
        popupMediator.HidePanel(PanelKeys.Hall);

        var mission = missionManager.GetMission();
        dispatcher.Dispatch(NotificationType.MissionEntered, mission);

        HandleMissionGetQuestionReq();
    }

    private void HandleMissionStartAgain()
    {
        missionManager.StartNewMission(missionManager.currentMissionType);
        HandleMissionGetQuestionReq();
    }

    private void StartMission(MissionType missionType)
    {
        // 开始任务
        missionManager.currentMissionType = missionType;
        dispatcher.Dispatch(NotificationType.WindowOpenReq, PanelKeys.Mission);
        popupMediator.OpenPanel(PanelKeys.Mission);
        popupMediator.HidePanel(PanelKeys.Hall);
        HandleMissionGetQuestionReq();
    }

    #region 

    private void HandleMissionGetQuestionReq()
    {
        Debug.Log($"[Mission] OnMissionGetQuestionReq.");

        var mission = missionManager.GetMission();
        // When the current question is already in the Yes state, MissionManager moves to the next
        // one before broadcasting; a null mission or question skips this step and is still
        // dispatched.
        if (mission?.question?.state == QuestionState.Yes)
        {
            missionManager.NextAndGetQuestion();
        }

        dispatcher.Dispatch(NotificationType.MissionQuestionInfo, mission);
    }

    private void HandleMissionSubmitAnswer(strange.extensions.dispatcher.eventdispatcher.api.IEvent e)
    {
        Debug.Log($"[Mission] onMissionSubmitAnswer. {e.data}");
        // e.data must be a boxed int option index.
        var optionIndex = (int) e.data;
        var mission = missionManager.SubmitAnswer(optionIndex);
        dispatcher.Dispatch(NotificationType.MissionAnswerResult, mission);
    }

    private void HandleMissionAgainReq()
    {
        Debug.Log($"[Mission] OnMissionAgainReq.");
        // A retry resets the answer through AnswerAgain and then broadcasts the question again.
        missionManager.AnswerAgain();
        HandleMissionGetQuestionReq();
    }

    #endregion
}
