using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 还款订单状态
/// </summary>
public enum CreditRepaymentOrderStatus
{
    /// <summary>
    /// 挂账还款
    /// </summary>
    [Description("挂账还款")]
    Repayment = 1,

    /// <summary>
    /// 撤销还款
    /// </summary>
    [Description("撤销还款")]
    RepaymentReverse = 2,
}
