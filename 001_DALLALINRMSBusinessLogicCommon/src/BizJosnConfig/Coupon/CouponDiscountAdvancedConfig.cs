namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// Display and cost settings for a discount coupon. Only one cover image can be stored.
	/// </summary>
	public class CouponDiscountAdvancedConfig
	{
		/// <summary>
		/// 优惠券封皮（仅展示用）
		/// 只能维护单张图片
		/// </summary>
		public string? CouponImg { get; set; }

		/// <summary>
		/// 使用须知（仅展示用）
		/// </summary>
		public string? CouponRemark { get; set; }

		/// <summary>
		/// 券成本
		/// </summary>
		public decimal CouponCost { get; set; }
	}
}
