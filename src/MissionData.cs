/*
 * Saved state of one mission: type, level and best level, song history, the current question's
 * options and answer, daily update time and remaining attempts.
 */
using System;
using Mmo;
using UnityEngine;

public class MissionData
{
    public MissionType type;
    public int[] historySongs;
    public int level;
    public int bestLevel;
    public MissionState state;
    public QuestionState questionState;
    public int[] optionSongIds;
    public int answerSongId;
    
    public long dailyUpdatedAtMillis;
    /// <summary>
    /// Converted from dailyUpdatedAtMillis by DateUtils on every read.
    /// </summary>
    public DateTime dailyUpdatedAt => DateUtils.FromTimeMillis(dailyUpdatedAtMillis);

    public int remainingTimes;
    public int remainingSupplyTimes;

    public override String ToString()
    {
        return this.ToStringReflection();
    }
}
