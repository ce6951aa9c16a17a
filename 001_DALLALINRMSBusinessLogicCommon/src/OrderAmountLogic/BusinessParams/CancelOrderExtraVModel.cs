namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 取消订单Extra信息
    /// </summary>
    public class CancelOrderExtraVModel
    {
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
