namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单折扣费改价extra类
    /// </summary>
    public class ChangePriceExtraVModel
    {
        /// <summary>
        /// 原始总折扣费
        /// </summary>
        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// 总折扣费
        /// </summary>
        public decimal LastPrice { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastChangeTime { get; set; }

        /// <summary>
        /// 原因
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// 原因Id
        /// </summary>
        public long ReasonId { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string OperatorName { get; set; }
    }
}
