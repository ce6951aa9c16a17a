using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon
{
	/// <summary>
	/// 抵扣券优惠规则
	/// </summary>
	public class DeductionCouponPreferentialRuleConfig
	{
		/// <summary>
		/// 优惠类型
		/// </summary>
		public DeductionCouponPreferentialType PreferentialType { get; set; }

		/// <summary>
		/// 满金额可用
		/// </summary>
		public decimal SatisfyAmount { get; set; }

		/// <summary>
		/// 每单限用
		/// </summary>
		public int OrderLimitMaxNum { get; set; }

		/// <summary>
		/// 是否可与其他优惠共享
		/// </summary>
		public bool IsOtherDiscountShare { get; set; }
	}
}
