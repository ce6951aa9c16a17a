namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.BusinessParams
{
    /// <summary>
    /// 并台含 并人数信息
    /// </summary>
    public class ChangeTableExtraVModel
    {
        /// <summary>
        /// 源餐桌id
        /// </summary>
        public long OriTableId { get; set; }
        /// <summary>
        /// 原餐台名称
        /// </summary>
        public string OriTableName { get; set; }
        /// <summary>
        /// 原餐台对应的楼层id
        /// </summary>
        public long OriFloorId { get; set; }
        /// <summary>
        /// 原餐台对应的楼层名
        /// </summary>
        public string OriFloorName { get; set; }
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
