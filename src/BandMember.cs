/*
 * A band member's live state, type and definition, plus the row and column BandBook assigns when
 * building rows.
 */
using System;
using Mmo;
using UnityEngine;

/// <summary>
/// 角色成员
/// </summary>
public class BandMember{
	// 位于图鉴中行
	public int rowIndex;
	// 位于图鉴中列
	public int columnIndex;
	
	public BandMemberState state { get; set; }
	public BandMemberType type { get; set; }
	public BandMemberDef def { get; set; }
    public string resId => def.resId;

    /// <summary>
    /// Only InUse and NotUsed count as unlocked; SetUsed ignores any other member.
    /// </summary>
    public bool IsUnLocked => state == BandMemberState.InUse || state == BandMemberState.NotUsed;

    public override String ToString()
    {
        return this.ToStringReflection();
    }
}
