namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 支付账户类型（ConsumptionPayData.PaymentAccountType 中的券类支付）
/// </summary>
public enum PaymentAccountType
{
    /// <summary>
    /// 抵用券(菜品券)
    /// </summary>
    CustomerGoodsCoupon = 81,

    /// <summary>
    /// 抵用券(代金券)
    /// </summary>
    CustomerVoucherCoupon = 82,

    /// <summary>
    /// 美团券
    /// </summary>
    MeiTuanNiangJian = 100,

    /// <summary>
    /// 抖音券
    /// </summary>
    DouYin = 101,

    /// <summary>
    /// 京东券
    /// </summary>
    JingDong = 102,

    /// <summary>
    /// 淘宝券
    /// </summary>
    TaoBao = 103
}
