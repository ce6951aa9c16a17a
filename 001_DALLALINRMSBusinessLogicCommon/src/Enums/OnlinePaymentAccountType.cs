namespace DALLALIN.RMS.BusinessLogicCommon.Enums;

/// <summary>
/// 支付账户类型
/// </summary>
public enum OnlinePaymentAccountType
{
    /// <summary>
    /// 无
    /// </summary>
    None = 0,

    /// <summary>
    /// 现金
    /// </summary>
    现金 = 1,

    /// <summary>
    /// 现金
    /// </summary>
    Cash = 1,

    /// <summary>
    /// 会员储值扣款
    /// </summary>
    会员储值扣款 = 2,

    /// <summary>
    /// 会员储值扣款
    /// </summary>
    Member = 2,

    /// <summary>
    /// 会员卡
    /// </summary>
    MemberCard = 3,

    /// <summary>
    /// 银行卡
    /// </summary>
    BankCard = 4,

    /// <summary>
    /// 微信
    /// </summary>
    微信 = 5,

    /// <summary>
    /// 微信
    /// </summary>
    WeChat = 5,

    /// <summary>
    /// 支付宝
    /// </summary>
    支付宝 = 6,

    /// <summary>
    /// 支付宝
    /// </summary>
    Alipay = 6,

    /// <summary>
    /// 支付宝付款码
    /// </summary>
    AliBarCode = 7,

    /// <summary>
    /// 云闪付
    /// </summary>
    UnionPay = 8,

    /// <summary>
    /// APP支付
    /// </summary>
    APP = 9,

    /// <summary>
    /// 微信小程序
    /// </summary>
    WeChatMiniProgram = 10,

    /// <summary>
    /// POS刷卡
    /// </summary>
    Pos = 11,

    /// <summary>
    /// 平平支付
    /// </summary>
    PingPingPay = 12,

    /// <summary>
    /// 聚合二维码支付
    /// </summary>
    聚合二维码支付 = 13,

    /// <summary>
    /// 聚合二维码库存
    /// </summary>
    聚合二维码库存 = 14,

    /// <summary>
    /// 微信储值
    /// </summary>
    微信储值 = 15,

    /// <summary>
    /// 支付宝储值
    /// </summary>
    支付宝储值 = 16,

    /// <summary>
    /// 押金
    /// </summary>
    押金 = 17,

    /// <summary>
    /// 计次卡充值
    /// </summary>
    计次卡充值 = 18,

    /// <summary>
    /// 礼品卡充值
    /// </summary>
    礼品卡充值 = 19,

    /// <summary>
    /// 礼品卡
    /// </summary>
    GiftCard = 20,

    /// <summary>
    /// 抖音
    /// </summary>
    抖音 = 21,

    /// <summary>
    /// 抖音扫码
    /// </summary>
    抖音扫码 = 22,

    /// <summary>
    /// 抖音预下单
    /// </summary>
    抖音预下单 = 23,

    /// <summary>
    /// 美团外卖
    /// </summary>
    THIRD_TAKEOUT_MEITUAN = 24,

    /// <summary>
    /// 饿了么外卖
    /// </summary>
    THIRD_TAKEOUT_ELEME = 25
}
