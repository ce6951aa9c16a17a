using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// None is zero; real barcode pay codes begin at 129.
    /// </summary>
    public enum BarcodePayType
    {
        None = 0,
        /// <summary>
        /// 支付宝刷卡支付
        /// </summary>
        [EnumDescription("支付宝支付")]
        AliBarcodePay = 129,

        /// <summary>
        /// 微信刷卡支付
        /// </summary>
        [EnumDescription("微信刷卡支付")]
        WxBarcodePay = 130,

        /// <summary>
        /// 云闪付主扫
        /// </summary>
        [EnumDescription("云闪付二维码")]
        UnionPayBarcodePay = 131,

        /// <summary>
        /// 通联聚合支付
        /// </summary>
        [EnumDescription("通联支付")]
        ALLIN = 133,

        /// <summary>
        /// 扫码聚合支付
        /// </summary>
        [EnumDescription("扫码支付")]
        SAOMIAO = 134,

        /// <summary>
        /// 联动优势聚合支付
        /// </summary>
        [EnumDescription("联动支付")]
        UM = 135,
        JHFPay = 132,
    }
}
