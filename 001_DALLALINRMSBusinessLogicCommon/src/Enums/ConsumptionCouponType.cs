namespace DALLALIN.RMS.BusinessLogicCommon.Enums
{
    /// <summary>
    /// 消费券类型
    /// </summary>
    public enum ConsumptionCouponType
    {
        /// <summary>
        /// 支付宝消费抵扣
        /// </summary>
        AliPayReduce = 1,
        /// <summary>
        /// 扫码点单微信分享消费抵扣
        /// </summary>
        ScanOrderShareReduce,
    }
}
