namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 易订预约付款方式（ol_yiding_order.pay_type，只有存在付款时才推送）
    /// </summary>
    public enum YidingPayType
    {
        /// <summary>
        /// 未付款
        /// </summary>
        NoPay = 0,
    }
}
