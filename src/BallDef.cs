/*
 * Ball definition data: display value, experience and score rewards, and a custom mesh image and
 * color.
 */
using System;
using UnityEngine;

/// <summary>
/// 球属性定义
/// </summary>
public class BallDef : BasedDef
{
    public string DisplayValue { get; set; }

    public int RewardExp { get; set; }

    public int RewardScore { get; set; }

    // 自定义颜色
    public int meshImg { get; set; }
    public String meshColor { get; set; }
}
