namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 取消订单提交参数
    /// </summary>
    public class CancelOrderParamVModel
    {
        /// <summary>
        /// 取消原因Id
        /// </summary>
        public long ReasonId { get; set; }

        /// <summary>
        /// 取消原因
        /// </summary>
        public string ReasonName { get; set; }

        /// <summary>
        /// 是否打印厨房单
        /// </summary>
        public bool PrintKitBill { get; set; }

        /// <summary>
        /// 执行操作人
        /// </summary>
        public long OperatorId { get; set; }

        /// <summary>
        /// 执行操作人
        /// </summary>
        public string OperatorName { get; set; }

        /// <summary>
        /// 授权人Id
        /// </summary>
        public long AuthId { get; set; }

        /// <summary>
        /// 授权人名称
        /// </summary>
        public string AuthName { get; set; }
    }
}
