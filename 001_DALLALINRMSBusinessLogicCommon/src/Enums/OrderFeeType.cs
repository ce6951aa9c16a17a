namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 订单费用类型
/// </summary>
public enum OrderFeeType
{
    /// <summary>
    /// 服务费
    /// </summary>
    ServiceFee = 1,

    /// <summary>
    /// 配送费
    /// </summary>
    DeliveryFee = 2,

    /// <summary>
    /// 押金
    /// </summary>
    DepositFee = 3,

    /// <summary>
    /// 三方外卖包装费
    /// </summary>
    ThirdTakeoutPackingBoxFee = 4
}
