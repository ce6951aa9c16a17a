namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig
{
    /// <summary>
    /// Extra details of a delivery order, stored as JSON alongside the order.
    /// </summary>
    public class MtOrderExtraVModel
    {
        /// <summary>
        /// 收货地址
        /// </summary>
        public string RecipientAddress { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string Extras { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string Caution { get; set; }

        /// <summary>
        /// 是否开发票,0未开发票,1开发票
        /// </summary>
        public int HasInvoiced { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string InvoiceTitle { get; set; }

        /// <summary>
        /// 用餐人数
        /// </summary>
        public int DinnersNumber { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string RecipientName { get; set; }

        /// <summary>
        /// 收货人联系方式
        /// </summary>
        public string RecipientPhone { get; set; }

        /// <summary>
        /// 当天订单号
        /// </summary>
        public object DaySeq { get; set; }

        /// <summary>
        /// 预计送达时间戳，单位:秒
        /// </summary>
        public long DeliveryTime { get; set; }
        /// <summary>
        /// 取餐方式
        /// </summary>
        public int PickType { get; set; }

    }
}
