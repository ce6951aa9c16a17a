namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 押金全额退款参数 ，非mqtt请求
    /// </summary>
    public class DepositFullRefundParamVModel
    {
        /// <summary>        
        /// 押金流水号
        /// </summary>
        public string DepositSerial { get; set; }
        /// <summary>
        /// 押金关联预订订单号
        /// </summary>
        public long DepositOrderId { get; set; }
        /// <summary>
        /// 押金消费信息主键
        /// </summary>
        public long ConsumptionDepositId { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 操作人权限
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 操作人权限名称
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 出错的消息
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
