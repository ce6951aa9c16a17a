using DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Member;

/// <summary>
/// 成长值设置配置
/// </summary>
public class GrowthValueSettingConfig
{
    /// <summary>
    /// 成长值自定义名称
    /// </summary>
    public string GrowthValueName { get; set; }
    /// <summary>
    /// 是否启用成长值
    /// </summary>
    public bool IsGrowthValue { get; set; }
    /// <summary>
    /// 成长值计算方式
    /// </summary>
    public GrowthValueCalculateType CalculateType { get; set; } = GrowthValueCalculateType.Default;
    
    /// <summary>
    /// 是否启用成长值扣减
    /// </summary>
    public bool IsGrowthValueDeduct { get; set; }
    
    /// <summary>
    /// 成长值交易类型
    /// </summary>
    public List<GrowthValueTradeType> TradeTypes { get; set; } = [];
    
    /// <summary>
    /// 成长值计算消费金额-默认
    /// </summary>
    public int DefaultConsumeAmount { get; set; } = 1;
    /// <summary>
    /// 成长值计算消费金额获取成长值-默认
    /// </summary>
    public int DefaultGrowthValue { get; set; } = 1;
    
    /// <summary>
    /// 等级成长值集合
    /// </summary>
    public List<LevelGrowthValueItem> levelGrowthValueItems { get; set; } = [];
}


/// <summary>
/// 等级成长值
/// </summary>
public class LevelGrowthValueItem
{
    /// <summary>
    /// 等级ID
    /// </summary>
    public long LevelId { get; set; }
    
    /// <summary>
    /// 等级名称
    /// </summary>
    public string LevelName { get; set; }
    
    /// <summary>
    /// 消费金额
    /// </summary>
    public int ConsumeAmount { get; set; }
    
    /// <summary>
    /// 获得成长值
    /// </summary>
    public int GrowthValue { get; set; }
}
