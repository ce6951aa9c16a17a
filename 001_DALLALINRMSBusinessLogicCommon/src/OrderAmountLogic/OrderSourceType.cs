namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 订单来源类型
/// </summary>
public enum OrderSourceType
{
    /// <summary>
    /// 未知
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// POS
    /// </summary>
    POS = 10,

    /// <summary>
    /// POS自助点餐
    /// </summary>
    PosSelfOrder = 11,

    /// <summary>
    /// POS预订
    /// </summary>
    POSBooking = 12,

    /// <summary>
    /// 移动POS
    /// </summary>
    MPOS = 20,

    /// <summary>
    /// 电子菜谱
    /// </summary>
    EMenu = 21,

    /// <summary>
    /// 微信扫码点餐
    /// </summary>
    WxScanOrderDish = 30,

    /// <summary>
    /// 支付宝扫码点餐
    /// </summary>
    ZfbScanOrderDish = 31,

    /// <summary>
    /// 云闪付扫码点餐
    /// </summary>
    YsfScanOrderDish = 32,

    /// <summary>
    /// 顾客自助预订
    /// </summary>
    CustomerSelfBooking = 40,

    /// <summary>
    /// 自营外卖
    /// </summary>
    DALLALINTakeout = 50,

    /// <summary>
    /// 自营自提
    /// </summary>
    DALLALINSelftTakeout = 51,

    /// <summary>
    /// 美团外卖
    /// </summary>
    MTTakeout = 60,

    /// <summary>
    /// 饿了么外卖
    /// </summary>
    ELETakeout = 61,

    /// <summary>
    /// 京东外卖
    /// </summary>
    JdTakeout = 62,

    /// <summary>
    /// 抖音外卖
    /// </summary>
    DyTakeout = 63
}
