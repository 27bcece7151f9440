/*
 * Unity component whose inspector fields describe a custom channel, build type and hbType;
 * GetPropertySource turns them into a named map property source, with "debug" set to the text
 * "true" only for the debug build type.
 */
using System;
using System.Collections.Generic;
using Mmo;
using UnityEngine;

public class AppCfgView : MonoBehaviour
{
    [SerializeField] private bool customProfile = false;

    [SerializeField] private AppChannelType channelType;

    [SerializeField] private AppBuildType buildType;

    [SerializeField] private int hbType = 0;

    private PropertySource GetPropertySource(string _name = "user-custom")
    {
        var properties = new Dictionary<string, string>();
        properties["app-channel-type"] = channelType.ToString();
        properties["debug"] = (buildType == AppBuildType.debug).ToString().ToLower();

        properties["red-gift.hb-type"] = hbType.ToString();


        return new MapPropertySource(_name, properties);
    }
}
