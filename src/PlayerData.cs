/*
 * Serialized player data: BandMemberData pairs a definition id with a BandMemberState code and is
 * the record BandManager saves to PlayerPrefs; EntryData is a key and value pair; PlayerData
 * gathers profile, currency, timestamps, stats, missions and band members.
 */
using System;
using Mmo;
using UnityEngine;

public class BandMemberData
{
    public int defId;
    public int stateCode;

    public override String ToString()
    {
        return this.ToStringReflection();
    }
}

public class EntryData
{
    public object key;
    public object value;

    public override String ToString()
    {
        return this.ToStringReflection();
    }
}

public class PlayerData
{
    public string id;
    public string nickname;
    public int level;
    public int coin;
    public DateTime coinRecoveryReadyAt;
    public DateTime dpDailyUpdatedAt;
    public int dp;
    public int dpSupply;
    public DateTime createdAt;
    public DateTime updatedAt;
    public EntryData[] stats;
    public MissionData[] missions;
    public BandMemberData[] members;

    public override String ToString()
    {
        return this.ToStringReflection();
    }
}
