namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic;

/// <summary>
/// 支付方式类型;0-现金;1-刷卡-银行卡;2-刷卡-信用卡;3-微信;4-支付宝;5-会员储值;6-会员积分;9-挂账;10-抵扣金;12-第三方券（小于0表示全部）
/// </summary>
public enum PaymentPatternType
{
    /// <summary>
    /// 全部
    /// </summary>
    All = -1,

    /// <summary>
    /// 现金
    /// </summary>
    Cash = 0,

    /// <summary>
    /// 会员储值
    /// </summary>
    MemberCard = 5,

    /// <summary>
    /// 会员积分
    /// </summary>
    MemberScorePay = 6,

    /// <summary>
    /// 挂账
    /// </summary>
    Credit = 9,

    /// <summary>
    /// 抵扣金
    /// </summary>
    CashCoupon = 10,

    /// <summary>
    /// 美团券
    /// </summary>
    MeiTuanCoupon = 15,

    /// <summary>
    /// 抖音券
    /// </summary>
    DouYinCoupon = 16,

    /// <summary>
    /// 京东券
    /// </summary>
    JingDongCoupon = 17,

    /// <summary>
    /// 淘宝券
    /// </summary>
    TaobaoCoupon = 18
}
