using DALLALIN.RMS.Infrastructure;
using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 第三方支付类型
    /// </summary>
    [Flags]
    public enum ThirdPaymentType
    {
        /// <summary>
        /// 微信支付
        /// </summary>
        [EnumDescription("微信支付")]
        WXPay = 2,
        /// <summary>
        /// 支付宝支付
        /// </summary>
        [EnumDescription("支付宝支付")]
        AliPay = 1,
        /// <summary>
        /// 美团支付
        /// </summary>
        [EnumDescription("美团核销")]
        MTPay = 3,
        /// <summary>
        /// 美团外卖
        /// </summary>
        [EnumDescription("美团代收")]
        MTTakeoutPay = 1 << 3,
        /// <summary>
        /// 饿了么外卖
        /// </summary>
        [EnumDescription("饿了么代收")]
        ElmTakeoutPay = 9,
        /// <summary>
        /// 聚微量外卖
        /// </summary>
        [EnumDescription("聚微量代收")]
        WeMallTakeoutPay = 11,
        /// <summary>
        /// 云闪付
        /// </summary>
        [EnumDescription("云闪付")]
        UnionPay = 12,
        /// <summary>
        /// 跨店会员支付
        /// </summary>
        [EnumDescription("跨店会员支付")]
        CrossMemberPay = 13,
        /// <summary>
        /// 抖音券支付
        /// </summary>
        [EnumDescription("抖音券核销")]
        DYQPay = 15,
        /// <summary>
        /// 抖音外卖
        /// </summary>
        [EnumDescription("抖音代收")]
        DyTakeoutPay = 16,
        /// <summary>
        /// 京东外卖
        /// </summary>
        [EnumDescription("京东代收")]
        JdTakeoutPay = 17,
        /// <summary>
        /// 京东券
        /// </summary>
        [EnumDescription("京东券核销")]
        JDQPay = 18,
        /// <summary>
        /// 淘宝团购券
        /// </summary>
        [EnumDescription("淘宝闪购团购券")]
        ElmCouponPay = 19,

        /// <summary>
        /// 自定义的第三方支付
        /// </summary>
        [EnumDescription("自定义第三方支付")]
        CustomPay = 100,
        None = 0,
        Groupon = 4,
        LeShua = 5,
        JHFUnion = 6,
        WechatPingan = 7,
        LiandiCloudQr = 10,
        Lklpay = 14,
        ShouQianBaPay = 20,
        WPCard = 21,
        YhqTicket = 22,
        LocalPayment = 23,
        UnionAliPay = 24,
    }
}
