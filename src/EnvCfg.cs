/*
 * Works out the active environment profiles from the channel and build type and records both in
 * static fields. Unless a custom profile is asked for, the arguments are overridden: the channel
 * comes from Android metadata and the build type from whether this is a debug build.
 */
using Mmo;
using UnityEngine;
using AndroidUtils = Mmo.AndroidUtils;

public class EnvCfg
{
    public static AppChannelType ChannelType;
    public static AppBuildType BuildType;

    public static string[] GetProfiles(bool customProfile = false, AppChannelType channelType = AppChannelType.demo,
        AppBuildType buildType = AppBuildType.debug)
    {
        if (!customProfile)
        {
            channelType = GetChannelByNative();
            buildType = GetBuildType();
        }

        Debug.LogFormat("[Env] channelType = {0}, buildType = {1}", channelType, buildType);

        ChannelType = channelType;
        BuildType = buildType;

        // Profiles are the enum names, e.g. the demo channel on a debug build gives {"demo",
        // "debug"}.
        return new[] {channelType.ToString(), buildType.ToString()};
    }


    private static AppChannelType GetChannelByNative()
    {
        return GetChannelByAndroid();
    }

    private static AppChannelType GetChannelByAndroid()
    {
        // Stays demo when the metadata value does not parse as a channel name.
        var channelType = AppChannelType.demo;

        AppChannelType parsedChannelType;
        if (EnumUtils.TryParse(AndroidUtils.GetMetaDataValue("ball2k.sdk-type"),
            out parsedChannelType))
        {
            channelType = parsedChannelType;
        }

        return channelType;
    }

    private static AppBuildType GetBuildType()
    {
        var buildType = AppBuildType.release;

        if (Debug.isDebugBuild)
        {
            buildType = AppBuildType.debug;
        }

        return buildType;
    }
}
