using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.GiftCard
{
	/// <summary>
	/// 会员卡发行范围（用于存微信会员卡发行的基础数据）
	/// </summary>
	public class GiftCardScopeRuleConfig
	{
		/// <summary>
		/// 是否开启工本费
		/// </summary>
		public bool IsNominalFee { get; set; }

		/// <summary>
		/// 工本费
		/// </summary>
		public decimal NominalFee { get; set; }

		/// <summary>
		/// 是否所有门店都可用
		/// </summary>
		public bool IsAllShop { get; set; } = true;

		/// <summary>
		/// 是否必须绑定后才可用
		/// </summary>
		public bool IsMustBindMember { get; set; }


		/// <summary>
		/// 可用门店
		/// </summary>
		public List<long> OrgIds { get; set; } = new List<long>();

		/// <summary>
		/// 不可用门店
		/// </summary>
		public List<long> ExcludeOrgIds { get; set; } = new List<long>();
	}


	/// <summary>
	/// Issuance settings for a gift card: the cover image, the give type and the face-value tiers
	/// that can be sold.
	/// </summary>
	public class GiftCardGiveConfig
	{
		/// <summary>
		/// 礼品卡封皮
		/// </summary>
		public string GiftCoverImage { get; set; }

		/// <summary>
		/// 赠送类型
		/// </summary>
		public GiftCardGiveType GiveType { get; set; } = GiftCardGiveType.Fixed;

		/// <summary>
		/// 面值
		/// </summary>
		public List<FaceValue> FaceValues { get; set; } = new List<FaceValue>();
		/// <summary>
		/// One sale tier. The buyer pays SelfAmount, and the card holds that amount plus
		/// GiveAmount.
		/// </summary>
		public class FaceValue
		{
			/// <summary>
			/// 档位id
			/// </summary>
			public int GearPositionId { get; set; }

			/// <summary>
			/// 卡内余额
			/// </summary>
			public decimal CardAmount => SelfAmount + GiveAmount;

			/// <summary>
			/// 售价
			/// </summary>
			public decimal SelfAmount { get; set; }

			/// <summary>
			/// 赠送金额
			/// </summary>
			public decimal GiveAmount { get; set; }

		}
	}

	/// <summary>
	/// 会员卡高级配置
	/// </summary>
	public class GiftCardAdvancedConfig
	{
		/// <summary>
		/// 首日消费限额
		/// </summary>
		public decimal FirstDayConsumeLimit { get; set; }

		/// <summary>
		/// 备注
		/// </summary>
		public string GiftRemark { get; set; }

		/// <summary>
		/// 会员扣款顺序
		/// </summary>
		public MemCardDeductionOrder DeductionOrder { get; set; } = MemCardDeductionOrder.EqualProportion;
	}
}
