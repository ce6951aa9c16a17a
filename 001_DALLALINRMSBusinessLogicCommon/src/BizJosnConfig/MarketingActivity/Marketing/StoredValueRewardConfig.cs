using DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.MarketingActivity.Marketing
{
	/// <summary>
	/// 会员储值赠送规则json配置
	/// </summary>
	public class StoredValueRewardConfig
	{
		/// <summary>
		/// 档位类型
		/// <see cref="StoredValueRuleTapPositionType"/>
		/// </summary>
		public StoredValueRuleTapPositionType TapPositionType { get; set; } = StoredValueRuleTapPositionType.Fixed;

		/// <summary>
		/// 固定档位充值赠送
		/// </summary>
		public List<StoredValueRuleFixedTapPosition> FixedTapPositions { get; set; } = new List<StoredValueRuleFixedTapPosition>();


		/// <summary>
		/// 会员储值固定人气档位赠送
		/// </summary>
		public class StoredValueRuleFixedTapPosition
		{
			/// <summary>
			/// 活动id
			/// </summary>		
			public long ActivityId { get; set; }

			/// <summary>
			/// 是否是推荐
			/// </summary>		
			public bool IsRec { get; set; }

			/// <summary>
			/// 档位Id
			/// </summary>		
			public long TapPositionId { get; set; }

			/// <summary>
			/// 档位名称
			/// </summary>		
			public string TapPositionName { get; set; }

			/// <summary>
			/// 储值金额
			/// </summary>		
			public decimal StoredAmount { get; set; }

			/// <summary>
			/// 赠送金额
			/// </summary>		
			public decimal GiveAmount { get; set; }

			/// <summary>
			/// 实际赠送金额
			/// </summary>		
			public decimal RealGiveAmount
			{
				// When the tier type is not Fixed, GiveAmount is read as a percentage of
				// StoredAmount, e.g. storing 500 with GiveAmount 10 gives 500 * 10 / 100 = 50.
				// With Fixed it is the amount itself.
				get
				{
					// This reads the entry's own TapPositionType, not the one on the outer config,
					// so each entry must carry the right type after deserialization.
					if (TapPositionType != StoredValueRuleTapPositionType.Fixed)
						return StoredAmount * GiveAmount / 100;
					else
						return GiveAmount;
				}
			}

			/// <summary>
			/// 赠送积分
			/// </summary>		
			public decimal GiveScore { get; set; }

			/// <summary>
			/// 实际赠送积分
			/// </summary>		
			public decimal RealGiveScore
			{
				// Same rule as RealGiveAmount: with a non-Fixed type, storing 200 with GiveScore 5
				// gives 200 * 5 / 100 = 10 points.
				get
				{
					if (TapPositionType != StoredValueRuleTapPositionType.Fixed)
						return StoredAmount * GiveScore / 100;
					else
						return GiveScore;
				}
			}

			/// <summary>
			/// 赠送描述
			/// </summary>		
			public string RewardStr
			{
				// Builds text such as "赠：¥50.00+积分10.00+优惠券X3" and then drops the trailing plus.
				// With nothing to give, the result is just "赠：".
				get
				{
					var result = "赠：";

					// The check is on the configured GiveAmount, but the text shows the derived
					// RealGiveAmount with two decimals.
					if (GiveAmount > 0)
						result += $"¥{RealGiveAmount:F2}+";

					if (GiveScore > 0)
						result += $"积分{RealGiveScore:F2}+";

					// A null list is skipped. A list whose counts add up to zero adds no coupon
					// part.
					if (GiveCoupons != null && GiveCoupons.Sum(b => b.GiveCount) > 0)
						result += $"优惠券X{GiveCoupons.Sum(a => a.GiveCount)}";

					// TrimEnd removes every trailing plus, so only the separator after the last
					// part is dropped.
					if (result.EndsWith("+"))
						result = result.TrimEnd('+');

					return result;
				}
			}

			/// <summary>
			/// 档位类型
			/// <see cref="StoredValueRuleTapPositionType"/>
			/// </summary>
			public StoredValueRuleTapPositionType TapPositionType { get; set; } = StoredValueRuleTapPositionType.Fixed;

			/// <summary>
			/// 赠送的优惠券
			/// </summary>
			public List<GiveCouponConfig> GiveCoupons { get; set; } = new List<GiveCouponConfig>();
		}
	}

	/// <summary>
	/// 会员储值其他配置json
	/// </summary>
	public class StoredValueAdvancedConfig
	{
		/// <summary>
		/// 允许自定义金额
		/// </summary>
		public bool IsUserDefinedAmount { get; set; }

		/// <summary>
		/// 是否限定积分限额
		/// </summary>
		public bool IsLimitMaxMaount { get; set; }

		/// <summary>
		/// 积分限额（低于该金额才可操作）
		/// </summary>
		public decimal LimitMaxAmount { get; set; }

		/// <summary>
		/// 是否限制次数
		/// </summary>
		public bool IsLimitMaxExecute { get; set; }

		/// <summary>
		/// 限制次数
		/// </summary>
		public decimal MaxExecuteNum { get; set; }

		/// <summary>
		/// 是否限定储值次数
		/// </summary>
		public bool IsLimitMaxStoredValueNum { get; set; }

		/// <summary>
		/// 限制次数
		/// </summary>
		public int MaxStoredValueNum { get; set; }

		/// <summary>
		/// 是否限制每日储值次数
		/// </summary>
		public bool IsLimitDayMaxStoredValueNum { get; set; }

		/// <summary>
		/// 限制次数
		/// </summary>
		public int DayMaxStoredValueNum { get; set; }

		/// <summary>
		/// 储值描述
		/// </summary>
		public string? Description { get; set; }

		/// <summary>
		/// 是否发送短信
		/// </summary>
		public bool IsSendSMS { get; set; }

		/// <summary>
		/// 是否发送微信核销码
		/// </summary>
		public bool IsSendWechat { get; set; }

		/// <summary>
		/// 短信提前天数
		/// </summary>
		public int SendAdvanceDay { get; set; }
	}
}
