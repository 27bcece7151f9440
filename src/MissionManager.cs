/*
 * Runs the song quiz missions stored on the player: it fetches or creates the mission for a type,
 * draws questions, scores answers and pays coin rewards. GetMission is the entry point most calls
 * go through. It repairs the mission, fills in maxLevel and makes sure a question exists before
 * callers read it. A question is built from GameDefManager's song list: one answer song plus
 * distinct random options, reordered. Changes are persisted through PlayerManager.SavePlayer, and
 * a Death mission that reaches its max level raises MissionDeathSuccess on the context dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class MissionManager
{
    private bool _dataLoaded;
    private IDictionary<MissionType, Mission> _missions;

    [Inject]
    public GameDefManager gameDefManager { get; set; }

    [Inject]
    public GameOptions gameOptions { get; set; }

    [Inject]
    public PlayerManager playerManager { get; set; }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    /// <summary>
    /// Kept on the player object rather than in this manager.
    /// </summary>
    public MissionType currentMissionType
    {
        get { return playerManager.player.currentMissionType; }
        set { playerManager.player.currentMissionType = value; }
    }

    public Mission GetMission()
    {
        return GetMission(currentMissionType);
    }

    public Mission GetMission(MissionType missionType)
    {
        // Counts reasons to persist. The save at the end runs only if a mission was created or a
        // Death mission was marked failed, so a plain read does not write storage.
        int needSaveCount = 0;
        var player = playerManager.player;
        var mission = player.GetMission(missionType);
        if (mission == null)
        {
            mission = new Mission();
            mission.type = missionType;
            mission.level = 1;
            player.AddMission(mission);
            needSaveCount++;
        }

        if (mission.level < 1)
        {
            mission.level = 1;
        }

        // maxLevel is recomputed on every call: Death takes it from the game options and every
        // other type gets 999. A changed option therefore applies to existing missions.
        if (mission.type == MissionType.Death)
        {
            mission.maxLevel = gameOptions.dpMaxLevel;
        }
        else
        {
            mission.maxLevel = 999;
        }

        if (mission.type == MissionType.Death && mission != null)
        {
            // A Death mission whose current question was answered wrong is ended as failed here
            // too, for example after a reload with a question in state No.
            if (mission.question?.state == QuestionState.No)
            {
                mission.state = MissionState.Fail;
                needSaveCount++;
            }
        }

        GetCurrentQuestion(mission);
        if (needSaveCount > 0)
        {
            playerManager.SavePlayer();
        }

        return mission;
    }

    private Question GetCurrentQuestion(Mission mission)
    {
        if (mission == null)
        {
            Debug.LogWarningFormat("Mission null {0}", mission);
            return null;
        }

        var question = mission.question;
        // When the mission reports its question as invalid, a fresh one is drawn that excludes the
        // mission's history of answer ids.
        if (!mission.IsValidQuestion)
        {
            question = CreateNewQuestion(mission.historyAnswerIds);
        }

        mission.question = question;
        return question;
    }

    public Question NextAndGetQuestion()
    {
        var mission = GetMission();
        var prevQuestion = mission.question;
        var newQuestion = CreateNewQuestion(mission.historyAnswerIds);
        mission.level++;
        mission.question = newQuestion;
        // With no previous question, the id recorded in the history is 0.
        mission.AddHistoryAnswerId(prevQuestion?.answerSongId ?? 0);
        playerManager.SavePlayer();

        return newQuestion;
    }

    public Mission SubmitAnswer(int selectIndex)
    {
        var mission = GetMission();
        var question = mission.question;

        // Computed before the state check, so bestLevel and the Death outcome below still use it
        // on a repeated submission.
        var isRightAnswer = selectIndex == question.GetRightAnswerIndex();
        // Only an unanswered question is scored. Resubmitting after Yes or No changes no question
        // state and pays no training coin again.
        if (question.state == QuestionState.Idle)
        {
            if (isRightAnswer)
            {
                question.state = QuestionState.Yes;
                playerManager.AddCoin(gameOptions.trainingSuccessCoin, EventSource.AnswerSuccess);
            }
            else
            {
                question.state = QuestionState.No;
            }

            question.SetOptionState(selectIndex, question.state);
        }

        if (isRightAnswer)
        {
            mission.bestLevel = Math.Max(mission.bestLevel, mission.level);
        }

        if (mission.type == MissionType.Death &&
            mission.state == MissionState.Idle)
        {
            // Coins are paid only when a Death run ends, either on success at maxLevel or on the
            // first wrong answer. A right answer below maxLevel just continues the run. The amount
            // comes from the count of right answers through GetRewardCoin.
            var doRewardCoin = true;
            if (isRightAnswer && mission.level >= mission.maxLevel)
            {
                mission.state = MissionState.Success;
                dispatcher.Dispatch(NotificationType.MissionDeathSuccess);
            }
            else if (!isRightAnswer)
            {
                mission.state = MissionState.Fail;
            }
            else
            {
                doRewardCoin = false;
            }

            if (doRewardCoin)
            {
                playerManager.AddCoin(GetRewardCoin(mission.questionYesCount),
                    EventSource.MissionSuccessReward);
            }
        }

        playerManager.SavePlayer();

        return mission;
    }

    public int GetRewardCoin(int yesCount)
    {
        if (gameOptions.dpRewards == null)
        {
            return 0;
        }

        var rewards = gameOptions.dpRewards;
        var reward = 0;
        // dpRewards is a flat list of pairs [threshold, reward, ...], and every pair whose
        // threshold is reached overwrites reward. For example, {0,10,3,30,5,50} with yesCount 4
        // gives 30. An odd trailing element is ignored.
        for (int i = 0; i < rewards.Length / 2; i++)
        {
            var key = rewards[i * 2];
            var rw = rewards[i * 2 + 1];
            if (yesCount >= key)
            {
                reward = rw;
            }
        }

        return reward;
    }

    public bool StartNewMission(MissionType missionType)
    {
        // The type is switched even when false is returned below.
        currentMissionType = missionType;
        if (missionType == MissionType.Training)
        {
            return true;
        }

        if (missionType == MissionType.Death)
        {
            var mission = GetMission(missionType);
            // Restarting a finished Death run costs one dp. Without dp the old state is left as it
            // is and false is returned. Clearing the question makes the next GetMission draw a new
            // one.
            if (mission.over)
            {
                if (!playerManager.CostDp(1))
                {
                    return false;
                }

                mission.state = MissionState.Idle;
                mission.level = 1;
                mission.question = null;
            }

            return true;
        }

        return false;
    }

    public void AddDp(int delta)
    {
        playerManager.AddDp(delta);
    }

    public void AddDpSupply(int delta)
    {
        playerManager.AddDpSupply(delta);
    }

    public void AddRemainingTimes()
    {
        playerManager.AddDpRemaining();
    }

    public void AnswerAgain()
    {
        var mission = GetMission();
        var question = mission.question;
        // A retry is only possible after a wrong answer, and only if the coin cost can be paid.
        // Otherwise the question stays in No.
        if (question.state == QuestionState.No)
        {
            if (playerManager.CostCoin(gameOptions.trainingAgainCoin, EventSource.AnswerAgain))
            {
                question.state = QuestionState.Idle;
            }
        }
    }

    private Question CreateNewQuestion(ICollection<int> excludes)
    {
        var answerSong = RandomAnswerSong(excludes);
        var optionSongs = RandomOptionSongs(answerSong);
        return new Question()
        {
            state = QuestionState.Idle,
            answerSong = answerSong,
            optionSongs = optionSongs,
        };
    }

    private SongDef RandomAnswerSong(ICollection<int> excludes)
    {
        var songDefs = gameDefManager.songDefs;
        SongDef answerSong = null;
        // Up to five random picks are made, and the first one not in excludes is used. If all five
        // hit excluded songs, the last pick is returned anyway.
        for (var i = 0; i < 5; i++)
        {
            var index = UnityEngine.Random.Range(0, songDefs.Count);
            answerSong = songDefs[index];
            if (excludes == null)
            {
                break;
            }
            else
            {
                if (!excludes.Contains(answerSong.id))
                {
                    break;
                }
            }
        }

        return answerSong;
    }

    // 完全随机生成干扰选项
    private SongDef[] RandomOptionSongs(SongDef answerSong)
    {
        var songDefs = gameDefManager.songDefs;
        var optionCount = _optionsNumber;
        // With fewer songs than options, every song is returned in list order, and that includes
        // the answer.
        if (songDefs.Count < optionCount)
        {
            return songDefs.ToArray();
        }

        IList<int> songIds = new List<int>();
        songIds.Add(answerSong.id);
        var selectSongDefs = new List<SongDef>();
        selectSongDefs.Add(answerSong);

        var songCount = songDefs.Count;
        // At most 16 draws are made, and songs already chosen by id are skipped. The result can
        // therefore hold fewer than four songs when draws keep colliding, which is likely with
        // exactly four songs in total.
        for (var i = 0; i < _maxRepeatNumber; i++)
        {
            var index = UnityEngine.Random.Range(0, songCount);
            var song = songDefs[index];
            if (!songIds.Contains(song.id))
            {
                songIds.Add(song.id);
                selectSongDefs.Add(song);
            }

            if (selectSongDefs.Count == optionCount)
            {
                break;
            }
        }

        // The answer was added first, so without this reorder it would always sit at index 0.
        selectSongDefs.Shuffle();

        return selectSongDefs.ToArray();
    }

    /// <summary>
    /// The option count. Question.IsValidQuestion also requires exactly four options.
    /// </summary>
    private int _optionsNumber = 4;
    private int _maxRepeatNumber = 16;
}
