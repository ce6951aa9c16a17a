using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 挂账订单状态
/// </summary>
public enum CreditOrderStatus
{
    /// <summary>
    /// 待结算挂账
    /// </summary>
    [Description("待结算挂账")]
    WaitingSettlement = 1,

    /// <summary>
    /// 未还款
    /// </summary>
    [Description("未还款")]
    NotPay = 2,

    /// <summary>
    /// 部分付
    /// </summary>
    [Description("部分付")]
    PartPaid = 3,

    /// <summary>
    /// 已还清
    /// </summary>
    [Description("已还清")]
    Paid = 4,

    /// <summary>
    /// 挂账撤销
    /// </summary>
    [Description("挂账撤销")]
    Reverse = 5
}
