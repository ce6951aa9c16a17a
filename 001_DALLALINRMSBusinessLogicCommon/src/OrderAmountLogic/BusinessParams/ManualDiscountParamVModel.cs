namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 手动折扣参数
    /// </summary>
    public abstract class ManualDiscountParamVModel
    {
        /// <summary>
        /// 折扣或减免金额
        /// </summary>
        public decimal DiscountOrAmount { get; set; }
        /// <summary>
        /// 原因Id
        /// </summary>
        public long ReasonId { get; set; }
        /// <summary>
        /// 原因名称
        /// </summary>
        public string ReasonName { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 权限人
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 权限人姓名
        /// </summary>
        public string AuthName { get; set; }
    }
}
