using UnityEngine;

/// <summary>
/// 带数据来源的属性定义
/// </summary>
public class BaseSourcedDef
{
    /// <summary>
    /// Never read within this class.
    /// </summary>
    private object source;
}
