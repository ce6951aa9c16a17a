using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 充值活动消费限制 
/// </summary>
public enum RechargeConsumeLimitType
{
    /// <summary>
    /// 本金和赠储金额
    /// </summary>
    [Description("本金和赠储")]
    SelfAndGive = 1,

    /// <summary>
    /// 赠储
    /// </summary>
    [Description("赠储")]
    OnlyGive = 2,

    /// <summary>
    /// 本金
    /// </summary>
    [Description("本金")]
    OnlySelf = 3

}
