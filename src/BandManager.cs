/*
 * Merges the band member states saved in PlayerPrefs with the band member definitions into a
 * cached BandBook, and writes the states back as JSON. Every GetBandBook call runs RefreshBand,
 * which moves members from Locked through DoNotUnlock and CanBeUnlocked to NotUsed based on player
 * progress, and gives each row an InUse member. UnlockMember and SetUsed change one member,
 * dispatch BandMemberInfo and save. SetUsed and the GM methods use the cached book, so GetBandBook
 * must have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.impl;
using System.Linq;
using Mmo;

public class BandManager
{
    [Inject] public GameDefManager gameDefManager { get; set; }
    [Inject] public PlayerManager playerManager { get; set; }

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher contextDispatcher { get; set; }

    // 图鉴
    private BandBook _bandBook;

    /// <summary>
    /// The book is loaded once but refreshed on every call, so progress made since the last call is
    /// applied before the book is returned.
    /// </summary>
    public BandBook GetBandBook()
    {
        if (_bandBook == null)
        {
            _bandBook = LoadBand();
        }

        RefreshBand();
        return _bandBook;
    }

    private void RefreshBand()
    {
        foreach (var member in _bandBook.members)
        {
            RefreshMember(member);
        }

        // Runs after all members are refreshed, so a member that just became NotUsed can be
        // picked; in a row without an InUse member, the first NotUsed member in definition order
        // becomes InUse.
        foreach (var row in _bandBook.rows)
        {
            var inUse = row.GetInUseMember();
            if (inUse == null)
            {
                foreach (var member in row.members)
                {
                    if (member.state == BandMemberState.NotUsed)
                    {
                        member.state = BandMemberState.InUse;
                        break;
                    }
                }
            }
        }
    }

    private void RefreshMember(BandMember member)
    {
        if (member == null)
        {
            return;
        }

        // A Locked member whose def has enabled set to 1 becomes DoNotUnlock and is checked below
        // in the same call; any other Locked member stops here.
        if (member.state == BandMemberState.Locked && member.def.enabled == 1)
        {
            member.state = BandMemberState.DoNotUnlock;
        }

        if (member.state == BandMemberState.Locked)
        {
            return;
        }

        if (member.state == BandMemberState.DoNotUnlock)
        {
            // Progress is the training mission level or a stat count, and stays 0 for free or
            // unrecognized unlock types; training level 5 against unlockParam 3 gives
            // CanBeUnlocked, while a free unlock passes only when unlockParam is 0 or less.
            var target = 0;
            Player player = playerManager.player;
            if (member.def.unlockType == DalrorenConsts.UnlockMission)
            {
                target = player.GetMission(MissionType.Training)?.level ?? 0;
            }
            else if (member.def.unlockType == DalrorenConsts.UnlockDeath)
            {
                target = player.GetStatNumber(PlayerStatType.DeathMissionSuccessNumber);
            }
            else if (member.def.unlockType == DalrorenConsts.UnlockAds)
            {
                target = player.GetStatNumber(PlayerStatType.RewardedVideoNumber);
            }
            else if (member.def.unlockType == DalrorenConsts.UnlockFree)
            {
                target = 0;
            }

            if (!(target < member.def.unlockParam))
            {
                member.state = BandMemberState.CanBeUnlocked;
            }
        }

        // With freeUnlock set to 1 the manual unlock step is skipped and the member goes to
        // NotUsed in the same call.
        if (member.state == BandMemberState.CanBeUnlocked && member.def.freeUnlock == 1)
        {
            member.state = BandMemberState.NotUsed;
        }
    }

    public void UnlockMember(BandMember bandMember)
    {
        // Only a CanBeUnlocked member changes and is announced, but the band is saved either way.
        if (bandMember.state == BandMemberState.CanBeUnlocked)
        {
            bandMember.state = BandMemberState.NotUsed;
            contextDispatcher.Dispatch(NotificationType.BandMemberInfo, bandMember);
        }

        SaveBand();
    }

    public void SetUsed(BandMember bandMember)
    {
        if (!bandMember.IsUnLocked)
        {
            return;
        }

        // Uses the rowIndex written when rows were built.
        var row = _bandBook.GetRow(bandMember.rowIndex);
        foreach (var m in row)
        {
            if (m.state == BandMemberState.InUse)
            {
                m.state = BandMemberState.NotUsed;
            }
        }

        bandMember.state = BandMemberState.InUse;
        // Every member of the row is dispatched, so views also redraw the member that lost InUse.
        foreach (var m in row)
        {
            contextDispatcher.Dispatch(NotificationType.BandMemberInfo, m);
        }
        SaveBand();
    }

    public void UnlockAllGm()
    {
        foreach (var bandMember in _bandBook.members)
        {
            // Every member past Locked, InUse ones included, becomes NotUsed; RefreshBand then
            // makes the first NotUsed member of each row InUse again.
            if (bandMember.state != BandMemberState.Locked)
            {
                bandMember.state = BandMemberState.NotUsed;
            }
        }

        RefreshBand();
    }

    // 加载图鉴
    private BandBook LoadBand()
    {
        var bandMembers = LoadBandData();
        var bandMemberMap = bandMembers.ToMap(input => input.defId);
        var band = new BandBook();
        var defs = gameDefManager.bandMemberDefs;
        foreach (var def in defs)
        {
            var type = EnumUtils.Parse(def.type, BandMemberType.Characters);
            BandMemberData bandMemberData;
            // Defs without saved data start Locked; saved entries whose defId matches no def are
            // dropped, since only defs are iterated.
            if (bandMemberMap.ContainsKey(def.id))
            {
                bandMemberData = bandMemberMap[def.id];
            }
            else
            {
                bandMemberData = new BandMemberData()
                {
                    defId = def.id,
                    stateCode = (int) BandMemberState.Locked
                };
            }

            BandMember member = new BandMember()
            {
                state = EnumUtils.Parse(bandMemberData.stateCode, BandMemberState.DoNotUnlock),
                type = type,
                def = def,
            };
            band.AddMember(member);
        }

        // Reading rows here builds the row cache and assigns rowIndex and columnIndex, which
        // SetUsed needs for GetRow.
        var rows = band.rows;
        return band;
    }

    private void SaveBand()
    {
        if (_bandBook == null)
        {
            return;
        }

        var bandDatas = new List<BandMemberData>();
        foreach (var bandMember in _bandBook.members)
        {
            var bandMemberData = new BandMemberData()
            {
                defId = bandMember.def.id,
                stateCode = (int) bandMember.state,
            };
            bandDatas.Add(bandMemberData);
        }

        // Saved as an array of defId and stateCode pairs, where stateCode is the integer value of
        // BandMemberState.
        var json = LitJson.JsonMapper.ToJson(bandDatas.ToArray());
        Debug.Log("[Band] Save " + json);
        PlayerPrefs.SetString(DalrorenConsts.BandDataKey, json);
    }

    private BandMemberData[] LoadBandData()
    {
        var json = PlayerPrefs.GetString(DalrorenConsts.BandDataKey);
        BandMemberData[] bandMemberDatas = null;
        if (!string.IsNullOrWhiteSpace(json))
        {
            try
            {
                bandMemberDatas = LitJson.JsonMapper.ToObject<BandMemberData[]>(json);
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("[Band] Load Band data error " + e.Message);
            }
        }

        Debug.LogFormat("[Band] Load \nrawData: {0} \ndecodeData: {1}", json, bandMemberDatas);

        // A missing key, a blank string and JSON that fails to parse all end as an empty array, so
        // LoadBand starts every member Locked.
        if (bandMemberDatas == null)
        {
            bandMemberDatas = new BandMemberData[0];
        }

        return bandMemberDatas;
    }

    // GM
    public void DeleteAllGm()
    {
        // With the save deleted and the cache cleared, GetBandBook rebuilds with every member
        // Locked and refreshes them from current progress.
        PlayerPrefs.DeleteKey(DalrorenConsts.BandDataKey);
        _bandBook = null;
        GetBandBook();
    }
}
