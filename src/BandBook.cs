/*
 * Holds every band member in definition order and groups them into one row per BandMemberType.
 * Rows are built on the first read of rows and then cached, and building them writes each member's
 * rowIndex and columnIndex. BandManager adds the members, reads rows to choose the InUse member,
 * and later finds a member's row again through GetRow with those indices.
 */
using System;
using Mmo;
using UnityEngine;
using Object = System.Object;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 图鉴数据
/// </summary>
public class BandBook
{
    /// <summary>
    /// True as soon as any member is CanBeUnlocked; false for an empty list.
    /// </summary>
    public bool HasCanBeUnlocked
    {
        get
        {
            foreach (var bandMember in _members)
            {
                if (bandMember.state == BandMemberState.CanBeUnlocked)
                {
                    return true;
                }
            }

            return false;
        }
    }

    // 图鉴数据
    private readonly IList<BandMember> _members = new List<BandMember>();

    /// <summary>
    /// Null until rows is first read and never rebuilt after that, so members added later appear in
    /// no row.
    /// </summary>
    private BandBookRow[] _rows;

    public IList<BandMember> members
    {
        get { return _members; }
    }

    /// <summary>
    /// 行数据
    /// </summary>
    public BandBookRow[] rows
    {
        get
        {
            if (_rows == null)
            {
                _rows = ToRows();
            }
            return _rows;
        }
    }

    /// <summary>
    /// 使用中角色
    /// </summary>
    public IDictionary<BandMemberType, BandMember> inUseBandMembers
    {
        get
        {
            var rows = this.rows;
            IDictionary<BandMemberType, BandMember> map = new Dictionary<BandMemberType, BandMember>();
            foreach (var row in rows)
            {
                var member = row.GetInUseMember();
                // Every row gets an entry, and its value is null when no member of that type is
                // InUse.
                map[row.type] = member;
            }

            return map;
        }
    }
    
    private BandBookRow[] ToRows()
    {
        var members = this._members;
        if (members == null)
        {
            return new BandBookRow[0];
        }

        IList<BandBookRow> rows = new List<BandBookRow>();
        var typeValues = Enum.GetValues(typeof(BandMemberType));
        // One row per enum value, in the order Enum.GetValues returns them, even if no member has
        // that type; with values A and B, the second member of type B gets rowIndex 1 and
        // columnIndex 1.
        for (var i = 0; i < typeValues.Length; i++)
        {
            var type = (BandMemberType) typeValues.GetValue(i);
            var typeMembers = members.FindAll(member => member.type == type);
            var row = new BandBookRow()
            {
                type = type,
                members = typeMembers
            };
            rows.Add(row);
            foreach (var member in typeMembers)
            {
                member.rowIndex = i;
                member.columnIndex = typeMembers.IndexOf(member);
            }
        }

        return rows.ToArray();
    }

    public void AddMember(BandMember item)
    {
        _members.Add(item);
    }

    public override String ToString()
    {
        return _members.ToStringReflection();
    }

    public BandBookRow GetRow(int index)
    {
        // Reads the cache directly, so rows must have been read at least once before.
        return _rows[index];
    }
}
