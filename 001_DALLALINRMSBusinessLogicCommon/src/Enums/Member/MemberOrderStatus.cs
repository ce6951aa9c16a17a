using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

/// <summary>
/// Order states run from pending payment (1) to expired (7).
/// </summary>
public enum MemberOrderStatus
{
    /// <summary>
    /// None = 0 is the unknown state, so an unset value reads as unknown rather than pending.
    /// </summary>
    [Description("未知状态")]
    None = 0,
    /// <summary>
    /// 待支付
    /// </summary>
    [Description("待支付")]
    ToBePaid = 1,
    /// <summary>
    /// 支付失败
    /// </summary>
    [Description("支付失败")]
    PayFailed = 2,
    /// <summary>
    /// 已取消
    /// </summary>
    [Description("已取消")]
    PayCencel = 3,
    /// <summary>
    /// 已完成
    /// </summary>
    [Description("已完成")]
    PaySuccess = 4,
    /// <summary>
    /// 已退款
    /// </summary>
    [Description("已退款")]
    Refund = 5,
    /// <summary>
    /// 已部分退款
    /// </summary>
    [Description("部分退款")]
    PartialRefund = 6,
    /// <summary>
    /// 已过期
    /// </summary>
    [Description("已过期")]
    Expired = 7
}
