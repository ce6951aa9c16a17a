namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 转台ViewModel
    /// </summary>
    public class ChangeOrderTableParamVModel
    {
        /// <summary>
        /// 转台目标台位
        /// </summary>
        public long TableId { get; set; }

        /// <summary>
        ///  转台目标台位操作人
        /// </summary>
        public long OperatorId { get; set; }
        /// <summary>
        /// Name of the operator moving the table, recorded together with OperatorId.
        /// </summary>
        public string OperatorName { get; set; }
    }
}
