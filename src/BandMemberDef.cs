/*
 * Band member definition: type code, name, unlock rule, free-unlock and enabled flags, and
 * resource id.
 */
using System;

/// <summary>
/// 角色属性
/// </summary>
public class BandMemberDef : BasedDef
{
    public int type { get; set; }

    public String name { get; set; }

    public int freeUnlock { get; set; }

    public int unlockType { get; set; }

    public int unlockParam { get; set; }

    public string resId { get; set; }

    public int enabled { get; set; }
}
