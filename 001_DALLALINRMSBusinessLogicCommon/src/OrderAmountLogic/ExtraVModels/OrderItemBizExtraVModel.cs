namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 订单明细特殊业务相关的扩展存储model
    /// </summary>
    public class OrderItemBizExtraVModel
    {
        /// <summary>
        /// 转菜来源信息——表名
        /// </summary>
        public string ST_FromTable { get; set; }

        /// <summary>
        /// 转菜时间
        /// </summary>
        public DateTime ST_Time { get; set; }

        /// <summary>
        /// 操作人名字
        /// </summary>
        public string ST_OperatorName { get; set; }

        /// <summary>
        /// 转菜来源信息——来源订单Id
        /// </summary>
        public long ST_FromOrderId { get; set; }

        /// <summary>
        /// 付费抵扣金额
        /// </summary>
        public decimal PayCouponAmount { get; set; }

        /// <summary>
        /// 来自电子秤的菜
        /// </summary>
        public bool FromElecScale { get; set; }
        /// <summary>
        /// 第三方平台菜品Id
        /// </summary>
        public string ThirdDishId { get; set; }
        /// <summary>
        /// 第三方平台菜品规格Id
        /// </summary>
        public string ThirdSpecId { get; set; }

        /// <summary>
        /// 成菜触发新属性 
        /// </summary>
        public MustTrigeOrderItemVModel MustTrigeOrderItem { get; set; }

        /// <summary>
        /// 以自取方式打印取数单标签的菜品UID
        /// </summary>
        public string ZhiPanTagUid { get; set; }

        /// <summary>
        /// 赠菜原因ID
        /// </summary>
        public long GiftReasonId { get; set; }

        /// <summary>
        /// 赠菜原因名称
        /// </summary>
        public string GiftReasonName { get; set; }
    }

    /// <summary>
    /// Identifies the dish, spec and trigger that spawned a cooked-dish item, so the item can be
    /// traced back to its trigger.
    /// </summary>
    public class MustTrigeOrderItemVModel
    {
        public long ItemId { get; set; }

        public long SpecId { get; set; }

        /// <summary>
        /// TrigeId and TrigeType are kept as raw values here; their meaning comes from whatever
        /// created the trigger.
        /// </summary>
        public long TrigeId { get; set; }
        public int TrigeType { get; set; }
    }
}
