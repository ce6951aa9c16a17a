namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 易订订单类型（ol_yiding_order.order_type：10 预约，20 点单）
    /// </summary>
    public enum YidingOrderType
    {
        /// <summary>
        /// 预约
        /// </summary>
        NormalOrder = 10,
    }
}
