/*
 * Environment-bound settings, filled from the keys named in each Value attribute.
 */
using UnityEngine;
using Mmo;

public class AppProperties
{
    [Value("app-channel-type")] public AppChannelType channelType { get; set; }
    
    [Value("app-provider-type")] public AdsProvider adsProvider { get; set; }
}
