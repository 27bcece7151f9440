using System.Collections.Generic;

/// <summary>
/// 生成规则定义
/// </summary>
public class BlockGenRuleDef : BasedDef
{
    // 最大块数
    public int maxBlockNum { get; set; }

    // 上层配置
    public List<MissionStartBall> startBalls { get; set; }
}
