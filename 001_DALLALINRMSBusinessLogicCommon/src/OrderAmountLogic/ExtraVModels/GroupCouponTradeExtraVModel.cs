/*
 * Records a group-coupon trade's biz type and success time, plus a list of details that each pair
 * a coupon code with its verify record detail id.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.OrderAmountLogic.ExtraVModels
{
    /// <summary>
    /// 团购优惠券交易信息
    /// </summary>
    public class GroupCouponTradeExtraVModel
    {
        /// <summary>
        /// 扣款还是退款
        /// </summary>
        public int BizType { get; set; }

        /// <summary>
        /// 成功时间
        /// </summary>
        public DateTime SuccessTime { get; set; }

        /// <summary>
        /// One entry per verified coupon code.
        /// </summary>
        public List<GroupCouponVerfityDetailVModel> Details { get; set; }
    }

    public class GroupCouponVerfityDetailVModel
    {
        public string Code { get; set; }

        public long VerifyRecordDetailId { get; set; }
    }
}
