namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic
{
    /// <summary>
    /// 订单菜品类型的扩展信息
    /// </summary>
    public class OrderItemTypeExtraVModel
    {
        /// <summary>
        /// 单品小类id
        /// </summary>
        public long SmallDishTypeId { get; set; }
        /// <summary>
        /// 单品大类id
        /// </summary>
        public long BigDishTypeId { get; set; }
        /// <summary>
        /// 单品小类名称
        /// </summary>
        public string SmallDishTypeName { get; set; }
        /// <summary>
        /// 单品大类名称
        /// </summary>
        public string BigDishTypeName { get; set; }
        /// <summary>
        /// 需求类型Id
        /// </summary>
        public long RequestTypeId { get; set; }
        /// <summary>
        /// 需求类型名称
        /// </summary>
        public string RequestTypeName { get; set; }
    }
}
