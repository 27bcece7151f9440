/*
 * Computes the home banner's screen rect with a 640:100 aspect ratio, centred horizontally and
 * placed flush with the bottom when y is read from the top.
 */
using System;
using UnityEngine;

public class AdsUtils
{
    /// <summary>
    /// 获得 首页 AdBanner 的位置
    /// </summary>
    public static Rect GetBannerAdRect()
    {
        var size = new Vector2(640, 100);
        var width = Math.Min(Screen.width - 200, 1080);
        var height = (int)(width * size.y / size.x);
        // For example, a 1280x720 screen gives width 1080, height 168, posX 100 and posY 552.
        var posX = (Screen.width - width) / 2;
        var posY = Screen.height - height;
        var result = new Rect(posX, posY, width, height);
        Debug.Log(string.Format("[Ads] BannerAdRect {0}", result.ToString()));
        return result;
    }
}
