using Mmo;
using UnityEngine;

/// <summary>
/// Storage keys and unlock-kind codes.
/// </summary>
public class DalrorenConsts
{
    public const string PlayerDataKey = "PlayerData";
    public const string BandDataKey = "BandData";

    /// <summary>
    /// 关卡解锁
    /// </summary>
    public const int UnlockMission = 1;

    /// <summary>
    /// 死亡解锁
    /// </summary>
    public const int UnlockDeath = 2;

    /// <summary>
    /// 广告解锁
    /// </summary>
    public const int UnlockAds = 3;

    /// <summary>
    /// 免费解锁
    /// </summary>
    public const int UnlockFree = 4;
}
