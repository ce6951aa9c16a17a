namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.DeductionCoupon
{
	/// <summary>
	/// 抵扣券使用范围
	/// </summary>
	public class DeductionCouponScopeRuleConfig
	{
		/// <summary>
		/// 是否全部商品
		/// </summary>
		public bool IsAllDish { get; set; }
	}
}
