namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon
{
    /// <summary>
    /// 优惠券可用菜品信息
    /// </summary>
    public class DeductionCouponDishVModel
    {
        /// <summary>
        /// 优惠券Id
        /// </summary>
        public long DeductionCouponId { get; set; }

        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }

        /// <summary>
        /// 优惠券数据ID
        /// </summary>
        public long DataId { get; set; }

        /// <summary>
        /// 指定规格菜品Id(套餐固化区别菜品时可用)
        /// </summary>
        public long SpecId { get; set; }

        /// <summary>
        /// 机构Id
        /// </summary>
        public long OrgId { get; set; }
    }
}
