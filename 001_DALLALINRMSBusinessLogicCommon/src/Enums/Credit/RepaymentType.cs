using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Credit;

/// <summary>
/// 还款方式
/// </summary>
public enum RepaymentType
{
    /// <summary>
    /// 按账户还款
    /// </summary>
    [Description("按账户还款")]
    Total = 1,

    /// <summary>
    /// 按订单还款
    /// </summary>
    [Description("按订单还款")]
    Order = 2
}
