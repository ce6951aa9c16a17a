using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member.CardLevel;

/// <summary>
/// 成长值交易类型
/// </summary>
public enum GrowthValueTradeType
{
    /// <summary>
    /// 普通消费
    /// </summary>
    [Description("普通消费")]
    NormalConsume = 1,

    /// <summary>
    /// 储值消费
    /// </summary>
    [Description("储值消费")]
    StoredConsume = 2,

    /// <summary>
    /// 储值
    /// </summary>
    [Description("储值")]
    Stored = 3,

    /// <summary>
    /// 普通+储值消费
    /// </summary>
    [Description("普通+储值消费")]
    MixConsume = 4,

    /// <summary>
    /// 消费退款
    /// </summary>
    [Description("消费退款扣除成长值")]
    ConsumeRefund = 5,
    /// <summary>
    /// 储值退款
    /// </summary>
    [Description("储值退款扣除成长值")]
    StoredRefund = 6,
    /// <summary>
    /// 降级清除成长值
    /// </summary>
    [Description("降级清除成长值")]
    LevelDowngrade = 7
}
