/*
 * Plain settable container for a goods coupon's image, remark and cost values.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	public class CouponGoodAdvancedConfig
	{
		public string? CouponImg { get; set; }
		public string? CouponRemark { get; set; }

		/// <summary>
		/// 券成本
		/// </summary>
		public decimal CouponCost { get; set; }
	}
}
