using DALLALIN.RMS.BusinessLogicCommon.Enums;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using System.Collections.Generic;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	/// <summary>
	/// Identifies one dish and spec that a coupon rule applies to.
	/// </summary>
	public class CouponDish
	{
		/// <summary>
		/// 菜品Id
		/// </summary>
		public long DishId { get; set; }

		/// <summary>
		/// 规格Id
		/// </summary>
		public long DishSpecId { get; set; }
	}

	/// <summary>
	/// A dish and spec paired with its own discount value.
	/// </summary>
	public class CouponDishDiscount
	{
		/// <summary>
		/// 菜品Id
		/// </summary>
		public long DishId { get; set; }

		/// <summary>
		/// 规格Id
		/// </summary>
		public long DishSpecId { get; set; }

		/// <summary>
		/// 折扣
		/// </summary>
		public decimal Discount { get; set; }
	}


	/// <summary>
	/// Shared scope rules for all coupon types: which dishes and shops it covers, total stock and
	/// redeem channels. The shop lists matter when IsAllShop is false, and StockMaxCount when
	/// IsStockMaxCount is true.
	/// </summary>
	public class CouponScopeRuleConfig
	{
		/// <summary>
		/// 是否所有商品可用(true:全部商品,false:指定商品）
		/// </summary>
		public bool IsAllDish { get; set; }

		/// <summary>
		/// 是否所有门店可用(true:全部门店,false:指定门店)
		/// </summary>
		public bool IsAllShop { get; set; }
		
		/// <summary>
		/// 可用门店
		/// </summary>
		public List<long> OrgIds { get; set; } = new List<long>();

		/// <summary>
		/// 不可用门店
		/// </summary>
		public List<long> ExcludeOrgIds { get; set; } = new List<long>();

		/// <summary>
		/// 是否限制优惠券总库存
		/// </summary>
		public bool IsStockMaxCount { get; set; }

		/// <summary>
		/// 优惠券总库存
		/// </summary>
		public int StockMaxCount { get; set; }

		/// <summary>
		/// 兑换渠道
		/// </summary>
		public List<ChannelType> CouponChannels { get; set; } = new List<ChannelType>();
	}



	/// <summary>
	/// Adds nothing to the base scope rules. It exists so voucher coupons have their own type.
	/// </summary>
	public class CouponVoucherScopeRuleConfig : CouponScopeRuleConfig
	{
	}

	/// <summary>
	/// Rules for a voucher. PreferentialAmount is the money taken off. SatisfyAmount acts as a
	/// single threshold or a repeating step, depending on PreferentialType.
	/// </summary>
	public class CouponVoucherPreferentialRuleConfig
	{
		/// <summary>
		/// 优惠门槛类型(枚举)
		/// <see cref="CouponPreferentialType"/>
		/// </summary>	
		public CouponPreferentialType PreferentialType { get; set; } = CouponPreferentialType.NoThreshold;
		/// <summary>
		/// 满订单金额/满金额赠送金额
		/// </summary>
		public decimal SatisfyAmount { get; set; }
		/// <summary>
		/// 满金额赠送优惠折扣
		/// </summary>
		public decimal PreferentialAmount { get; set; }


		/// <summary>
		/// 每单限量
		/// </summary>
		public bool IsOrderLimitMaxNum { get; set; }
		/// <summary>
		/// 限量数量
		/// </summary>
		public int OrderLimitMaxNum { get; set; }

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

	/// <summary>
	/// Gifting options for a voucher. The remark and image are for display only.
	/// </summary>
	public class CouponVoucherOtherConfig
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

	/// <summary>
	/// Display and cost settings for a voucher. Only one cover image can be stored.
	/// </summary>
	public class CouponVoucherAdvancedConfig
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
