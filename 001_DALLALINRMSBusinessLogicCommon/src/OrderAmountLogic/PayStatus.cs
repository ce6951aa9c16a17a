namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 交易状态
/// </summary>
public enum PayStatus
{
    /// <summary>
    /// 支付中
    /// </summary>
    Paying = 1,

    /// <summary>
    /// 支付失败
    /// </summary>
    PayFail = 2,

    /// <summary>
    /// 支付成功
    /// </summary>
    PaySuccess = 3,

    /// <summary>
    /// 已撤销
    /// </summary>
    PayCancel = 4,

    /// <summary>
    /// 部分退款
    /// </summary>
    PartRefund = 5,

    /// <summary>
    /// 已退款
    /// </summary>
    Refund = 6
}
