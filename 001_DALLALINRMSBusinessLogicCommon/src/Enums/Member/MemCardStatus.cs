using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// 会员卡状态
/// </summary>
public enum MemCardStatus
{
    /// <summary>
    /// 启用
    /// </summary>
    [Description("启用")]
    Enable = 1,
    /// <summary>
    /// 停用
    /// </summary>
    [Description("停用")]
    Disable = 2,
    /// <summary>
    /// 挂失
    /// </summary>
    [Description("挂失")]
    ReportLost = 3,
    /// <summary>
    /// 过期
    /// </summary>
    [Description("过期")]
    Expired = 4,
    /// <summary>
    /// 作废
    /// </summary>
    [Description("作废")]
    Abolish = 5,
    /// <summary>
    /// 转赠
    /// </summary>
    [Description("转赠")]
    Transfer = 6,

    /// <summary>
    /// 退卡
    /// </summary>
    [Description("退卡")]
    RefundCard = 7
}
