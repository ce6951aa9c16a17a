namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 订单状态
/// </summary>
public enum DiningOrderStatus
{
    /// <summary>
    /// 点单中
    /// </summary>
    Take = 1,

    /// <summary>
    /// 预结中
    /// </summary>
    Bill = 2,

    /// <summary>
    /// 已取消
    /// </summary>
    Canceled = 3,

    /// <summary>
    /// 已退单
    /// </summary>
    Returned = 4,

    /// <summary>
    /// 已结账
    /// </summary>
    Over = 99
}
