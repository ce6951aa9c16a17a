namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 支付宝收款渠道（AlipaySetting.PayChannel）；与微信设置的 PayChannel 同一编号：1 官方，4 聚合渠道
    /// </summary>
    public enum MchRegisterChannelType
    {
        /// <summary>
        /// 支付宝官方接口
        /// </summary>
        支付宝官方 = 1,
        /// <summary>
        /// 聚合渠道（平安配置）的支付宝
        /// </summary>
        聚禾付支付宝 = 4
    }

    /// <summary>
    /// 票券付款的券类别（IPaymentItem.TicketPatternType）中线上发放的券，排在 TicketPatternType 的取值之后
    /// </summary>
    public enum TicketAssignType
    {
        /// <summary>
        /// 线上券
        /// </summary>
        OnlineCoupon = 7
    }

    /// <summary>
    /// 线上券付款记在 consumption_payment.remark 中的支付方式
    /// </summary>
    public enum OnlineCouponPayType
    {
        /// <summary>
        /// 以票券支付
        /// </summary>
        Ticket = 1
    }

    /// <summary>
    /// 反结账付款记录（repayment_consumption_pay.repayment_flag）的标记，默认 0
    /// </summary>
    public enum RepaymentConsumptionPayFlag
    {
        /// <summary>
        /// 本次反结账时复制的原付款
        /// </summary>
        Repayment = 1
    }

    /// <summary>
    /// 系统预置的付款方式Id（consumption_payment.payment_type_id）
    /// </summary>
    public enum PresetPaymentPattern
    {
        /// <summary>
        /// 门店储值（会员卡）付款
        /// </summary>
        MtStMoney = 2
    }

    /// <summary>
    /// 线上充值记录实际用途（mem_recharge_online_pay.used_payment_type）：0 充值，4 发卡
    /// </summary>
    public enum UsedPaymentType
    {
        /// <summary>
        /// 一码付：付款同时充值
        /// </summary>
        ConsumptionAndRecharge = 1
    }
}
