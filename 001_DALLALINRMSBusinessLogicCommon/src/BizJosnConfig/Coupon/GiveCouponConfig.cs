using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// 赠送优惠券配置
	/// </summary>
	public class GiveCouponConfig
	{
		/// <summary>
		/// 优惠券模板Id
		/// </summary>
		public long CouponTemplateId { get; set; }

		/// <summary>
		/// 优惠券模板名称
		/// </summary>
		public string CouponTemplateName { get; set; }

		/// <summary>
		/// 赠送数量
		/// </summary>
		public int GiveCount { get; set; }

		/// <summary>
		/// 赠送数量描述
		/// </summary>
		public string GiveCountStr { get; set; }

		/// <summary>
		/// 优惠券模板编号
		/// </summary>
		public string CouponTemplateSerial { get; set; }

		/// <summary>
		/// 优惠券类型
		/// </summary>
		public CouponType CouponType { get; set; }
	}

	/// <summary>
	/// 优惠条件范围
	/// </summary>
	public class PreferentialConditionRange
	{
		/// <summary>
		/// 是否包含加料
		/// </summary>
		public bool IsContainFeeding { get; set; }

		/// <summary>
		/// 是否包含餐盒
		/// </summary>
		public bool IsContainPackingBox { get; set; }
	}

	/// <summary>
	/// 优惠商品范围
	/// </summary>
	public class PreferentialGoodRange
	{
		/// <summary>
		/// 是否包含加料
		/// </summary>
		public bool IsContainFeeding { get; set; }

		/// <summary>
		/// 是否包含餐盒
		/// </summary>
		public bool IsContainPackingBox { get; set; }
	}
}
