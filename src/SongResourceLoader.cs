/*
 * Declares the location prefixes for song audio: local Resources, persistent storage and http.
 * AudioPlayer checks HTTP_PREFIX to choose between downloading and Resources.Load. The loader
 * classes here branch on or load from those locations.
 */
using System;
using UnityEngine;

/// <summary>
/// 资源加载器
/// </summary>
public class SongResourceLoader
{
    // 本地资源资源前缀 "respath://audio/bgm_test_1.ogg"
    public const string RESOURCE_PREFIX = "respath://";

    // 预制资源资源前缀 "persistentpath://audio/bgm/PrBwHnk9eiP-bgm_test_1.ogg"
    // 可读写路径
    public const string PERSISTENT_PREFIX = "persistentpath://";

    // 远程网站资源
    public const string HTTP_PREFIX = "http://";

    public void GetResource(string location)
    {
        if (location.StartsWith(RESOURCE_PREFIX))
        {
            
        }
    }
}

public class SongResourceRequest : AsyncOperation
{
    public AudioClip audioClip;
}

class LocalResourceLoader
{
    public void GetResource(string location)
    {
        Resources.Load(location);
    }
}
