using System;
using Mmo;
using UnityEngine;

/// <summary>
/// 属性定义基类
/// </summary>
public class BasedDef
{
    /// <summary>
    /// Definition id, used as the key for saved band data.
    /// </summary>
    public int id { get;set; }
    
    
    /// <summary>
    /// 显示对象域
    /// </summary>
    public override String ToString()
    {
        return this.ToStringReflection();
    }
    
}
