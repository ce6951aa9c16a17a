using DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.DeductionCoupon;

namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// erp平台优惠券支付信息
    /// </summary>
    public class CouponPayExtraVModel
    {
        /// <summary>
        ///  已调用后续价格逻辑的优惠券信息(校验使用,随活动消息发送)
        /// </summary>
        public DeductionCouponVModel CouponInfo { get; set; }

        /// <summary>
        /// 卷未抵扣原因
        /// </summary>
        public string NoDeductionMsg { get; set; }

        /// <summary>
        /// 在本次消费中已使用优惠券张数
        /// </summary>
        public int UsedCouponNum { get; set; }

        /// <summary>
        /// 扣减菜品
        /// </summary>
        public List<ItemPromoVModel> DeductionItems { get; set; }
    }
}
