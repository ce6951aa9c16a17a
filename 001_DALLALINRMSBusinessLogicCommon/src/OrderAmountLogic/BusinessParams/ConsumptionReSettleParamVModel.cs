namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// Parameters for reversing the settlement of one consumption. The reason id and name are kept
    /// together with the device serial and terminal that issued the reversal.
    /// </summary>
    public class ConsumptionReSettleParamVModel
    {
        /// <summary>
        /// 消费单Id
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// 权限人
        /// </summary>
        public long AuthId { get; set; }
        /// <summary>
        /// 权限人名称
        /// </summary>
        public string AuthName { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// 操作人名称
        /// </summary>
        public string OperatorName { get; set; }
        /// <summary>
        /// 单据反结算原因Id
        /// </summary>
        public long ReasonId { get; set; }
        /// <summary>
        /// 单据反结算原因名称
        /// </summary>
        public string ReasonName { get; set; }
        /// <summary>
        /// 当前操作设备序列号
        /// </summary>
        public string DeviceSn { get; set; }
        /// <summary>
        /// 终端Id
        /// </summary>
        public long TerminalId { get; set; }
        /// <summary>
        /// 是否是跨日反结，如果是，不需要再次创建钱箱记录，直接从单据取钱箱信息
        /// </summary>
        public bool IsCrossDayReSettle { get; set; }
    }
}
