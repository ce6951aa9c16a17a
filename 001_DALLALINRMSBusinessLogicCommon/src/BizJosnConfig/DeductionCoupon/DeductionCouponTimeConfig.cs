using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon
{
	/// <summary>
	/// 抵扣券有效期
	/// </summary>
	public class DeductionCouponTimeConfig
	{
		/// <summary>
		/// 有效期类型
		/// </summary>
		public ValidityPeriodType ValidityPeriodType { get; set; }


		/// <summary>
		/// 周天
		/// </summary>
		public List<int> WeekDays { get; set; } = new List<int>();
	}
}
