using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// Rules for an Nth-item discount. CouponHelper builds its threshold text from SatisfyNum alone
	/// and does not use SatisfyAmount.
	/// </summary>
	public class CouponWhichNumDiscountPreferentialRuleConfig
	{
		/// <summary>
		/// 优惠门槛类型(枚举)
		/// <see cref="CouponPreferentialType"/>
		/// </summary>
		public CouponPreferentialType PreferentialType { get; set; } = CouponPreferentialType.NoThreshold;
		/// <summary>
		/// 满订单金额
		/// </summary>
		public decimal SatisfyAmount { get; set; }


		/// <summary>
		/// 满订单份数
		/// </summary>
		public int SatisfyNum { get; set; }


		/// <summary>
		/// 满订单份数优惠折扣
		/// </summary>
		public decimal PreferentialDiscount { get; set; }
		/// <summary>
		/// 优惠的商品类型
		/// </summary>
		public DiscountGoodType DiscountGoodType { get; set; } = DiscountGoodType.Asc;

		/// <summary>
		/// 最大优惠金额
		/// </summary>
		public decimal MaxPreferentialAmount { get; set; }

		/// <summary>
		/// 日每限量
		/// </summary>
		public bool IsDayLimitMaxNum { get; set; }
		/// <summary>
		/// 限量数量
		/// </summary>
		public int DayLimitMaxNum { get; set; }

		/// <summary>
		/// 优惠是否限制领取张数
		/// </summary>
		public bool IsLimitCollectNum { get; set; }
		/// <summary>
		/// 优惠领取张数
		/// </summary>
		public int LimitCollectNum { get; set; }

		/// <summary>
		/// 支付限制类型
		/// <see cref="PaymentLimitType"/>
		/// </summary>
		public PaymentLimitType PaymentLimitType { get; set; }

		/// <summary>
		/// 优惠条件(枚举)
		/// </summary>		
		public VoucherPreferentialCondition PreferentialCondition { get; set; } = VoucherPreferentialCondition.ApplicableGoods;

		/// <summary>
		/// 是否包含加料配菜
		/// </summary>
		public bool IsHaveFeedingDish { get; set; }


		/// <summary>
		/// 活动共享
		/// </summary>
		public ShareExcludeType ActivityShareType { get; set; } = ShareExcludeType.NoShare;

		/// <summary>
		/// 会员活动共享
		/// </summary>
		public ShareExcludeType MemberActivityShareType { get; set; } = ShareExcludeType.NoShare;
	}
}
