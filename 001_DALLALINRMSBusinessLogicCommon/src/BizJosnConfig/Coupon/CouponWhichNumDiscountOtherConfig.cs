namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// Gifting options for an Nth-item discount coupon. The remark and image are for display only.
	/// </summary>
	public class CouponWhichNumDiscountOtherConfig
	{
		/// <summary>
		/// 是否允许转赠
		/// </summary>
		public bool IsChangeGive { get; set; }

		/// <summary>
		/// 备注（仅展示用）
		/// </summary>
		public string? ChangeGiveRemark { get; set; }

		/// <summary>
		/// 转赠二维码图片（仅展示用）
		/// 只能维护单张图片
		/// </summary>
		public string? ChangeGiveImg { get; set; }
	}
}
