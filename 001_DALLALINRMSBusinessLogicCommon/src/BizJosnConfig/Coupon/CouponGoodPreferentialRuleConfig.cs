using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// Rules for a goods coupon. SatisfyAmount is read as the order threshold under OrderSatisfy,
	/// and as the per-step amount under AmountSatisfy.
	/// </summary>
	public class CouponGoodPreferentialRuleConfig
	{
		/// <summary>
		/// 优惠门槛类型(枚举)
		/// </summary>	
		public CouponPreferentialType PreferentialType { get; set; }


		/// <summary>
		/// 满订单金额/每满订单金额
		/// </summary>
		public decimal SatisfyAmount { get; set; }


		/// <summary>
		/// 是否限量
		/// </summary>		
		public bool IsVerifyNum { get; set; }
		/// <summary>
		/// 每次限量张数
		/// </summary>
		public int VerifyNum { get; set; }


		/// <summary>
		/// 日每限量
		/// </summary>
		public bool IsDayLimitMaxNum { get; set; }
		/// <summary>
		/// 每日限量数量
		/// </summary>
		public int DayLimitMaxNum { get; set; }


		/// <summary>
		/// 每单限量
		/// </summary>
		public bool IsOrderLimitMaxNum { get; set; }
		/// <summary>
		/// 每单优惠数量
		/// </summary>
		public int OrderLimitMaxNum { get; set; }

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
		/// 是否包含加料配菜
		/// </summary>
		public bool IsHaveFeedingDish { get; set; }

		/// <summary>
		/// 优先赠送商品类型(枚举)
		/// </summary>
		public DiscountGoodType DiscountGoodType { get; set; } = DiscountGoodType.Asc;

		/// <summary>
		/// 活动共享规则
		/// </summary>
		public ShareExcludeType ActivityShareType { get; set; } = ShareExcludeType.NoShare;
	}
}
