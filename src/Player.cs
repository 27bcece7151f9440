/*
 * Holds one player's in-memory state: coin, daily dp counters, a music volume, per-type statistics
 * and one mission per mission type. PlayerManager copies it to and from the stored PlayerData
 * form.
 */
using System;
using System.Collections.Generic;
using Mmo;

public class Player
{
    /// <summary>
    /// Static members, so they are shared by all Player objects and are not part of any one
    /// player's fields.
    /// </summary>
    public static bool playing { get; set; }
    public static int giveUpTimes { get; set; }

    public string id;
    public string nickname;
    public int level;

    public double exp;
    public double maxExp;

    public int coin;
    public int maxCoin;

    public DateTime coinRecoveryReadyAt;

    public DateTime dpDailyUpdatedAt;
    public int dp;
    public int dpSupply;

    public float soundMusicVolume;

    public bool IsMaxCoin
    {
        get { return coin >= maxCoin; }
    }

    public MissionType currentMissionType { get; set; }

    public IDictionary<PlayerStatType, int> stats
    {
        get { return _stats; }
    }

    public ICollection<Mission> missions
    {
        get { return _missions.Values; }
    }

    /// <summary>
    /// Set at construction. A loaded player has these overwritten with the stored times.
    /// </summary>
    public DateTime createdAt = DateTime.Now;
    public DateTime updatedAt = DateTime.Now;

    private IDictionary<PlayerStatType, int> _stats = new Dictionary<PlayerStatType, int>();
    private IDictionary<MissionType, Mission> _missions = new Dictionary<MissionType, Mission>();

    public int GetStatNumber(PlayerStatType statType)
    {
        int number = 0;
        if (_stats.ContainsKey(statType))
        {
            number = _stats[statType];
        }

        return number;
    }

    /// <summary>
    /// A missing stat counts as 0, so the first add of 1 stores 1. The new total is returned.
    /// </summary>
    public int AddStatNumber(PlayerStatType statType, int deltaVal)
    {
        int number = 0;
        if (_stats.ContainsKey(statType))
        {
            number = _stats[statType];
        }

        var newVal = number + deltaVal;
        _stats[statType] = newVal;
        return newVal;
    }

    public Mission GetMission(MissionType missionType)
    {
        if (_missions.ContainsKey(missionType))
        {
            return _missions[missionType];
        }

        return null;
    }

    public void AddMission(Mission mission)
    {
        // Keyed by type, so adding a second mission of the same type replaces the first.
        _missions[mission.type] = mission;
    }

    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
