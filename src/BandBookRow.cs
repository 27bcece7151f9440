/*
 * One band row: a member type with its members, enumerable so callers can foreach over the row
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Mmo;
using UnityEngine;

/**
 * 图鉴行
 */
public class BandBookRow : IEnumerable<BandMember>
{
    public BandMemberType type { get; set; }

    public List<BandMember> members { get; set; }

    public BandMember GetInUseMember()
    {
        // Gives the member in InUse state; RefreshBand treats a null result as a row without one.
        return CollectionUtils.Find(members, member => member.state == BandMemberState.InUse);
    }

    public IEnumerator<BandMember> GetEnumerator()
    {
        return members.GetEnumerator();
    }

    public override string ToString()
    {
        return this.ToStringReflection();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
