namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 三方订单相关扩展信息
    /// </summary>
    public class ThirdOrderExtraVModel
    {
        /// <summary>
        /// 第三方单号
        /// </summary>
        public string ThirdOrderId { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 饿了么序号
        /// </summary>
        public string DyaSeq { get; set; }

        /// <summary>
        /// 送餐时间
        /// </summary>
        public DateTime? DeliveryTime { get; set; }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime OrderTime { get; set; }

        /// <summary>
        /// 发票信息
        /// </summary>
        public string InvoiceInfo { get; set; }

        /// <summary>
        /// 是否自取
        /// </summary>
        public bool IsSelfTake { get; set; }

        /// <summary>
        /// 是否预定
        /// </summary>
        public bool IsBook { get; set; }

        /// <summary>
        /// 订单金额，实付部分+第三方优惠
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 配送地址
        /// </summary>
        public string Addresss { get; set; }

        /// <summary>
        /// 配送费
        /// </summary>
        public decimal DeliveryFee { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string ReceiverName { get; set; }

        /// <summary>
        /// 电话号码
        /// </summary>
        public string ReceiverPhone { get; set; }

        /// <summary>
        /// 用户实付金额
        /// </summary>
        public decimal PayAmount { get; set; }

        /// <summary>
        /// 平台优惠
        /// </summary>
        public decimal PromoAmount { get; set; }
    }
}
