/*
 * Turns a coupon's stored rule JSON into two short display labels: the usage threshold and the
 * benefit value. Each string entry point deserializes the JSON into the rule class matching the
 * coupon type and hands it to a typed overload, which builds the text. Blank JSON or an unlisted
 * coupon type yields an empty string instead.
 */
using DALLALIN.RMS.BusinessLogicCommon.Enums.Coupon;
using DALLALIN.RMS.BusinessLogicCommon.Enums.Member;
using DALLALIN.RMS.Enums.Coupon;

namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	public static class CouponHelper
	{
		/// <summary>
		/// Returns empty for blank JSON or an unlisted type; otherwise deserializes into the
		/// type-specific rule class and delegates to the matching overload below.
		/// </summary>
		public static string GetCouponThreshold(string ruleConfig, CouponType couponType)
		{
			if (string.IsNullOrWhiteSpace(ruleConfig))
				return string.Empty;

			switch (couponType)
			{
				case CouponType.Voucher:
					return GetCouponThreshold(SystemJsonConvert.Deserialize<CouponVoucherPreferentialRuleConfig>(ruleConfig));
				case CouponType.Discount:
					return GetCouponThreshold(SystemJsonConvert.Deserialize<CouponDiscountPreferentialRuleConfig>(ruleConfig));
				case CouponType.Good:
					return GetCouponThreshold(SystemJsonConvert.Deserialize<CouponGoodPreferentialRuleConfig>(ruleConfig));
				case CouponType.WhichNumDiscount:
					return GetCouponThreshold(SystemJsonConvert.Deserialize<CouponWhichNumDiscountPreferentialRuleConfig>(ruleConfig));
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// An order-wide threshold gives "满￥X可用" and a per-step threshold gives "每满￥X可用"; any other
		/// type, including the NoThreshold default, falls through to "无门槛". Example: OrderSatisfy
		/// with SatisfyAmount 30 gives 满￥30可用.
		/// </summary>
		public static string GetCouponThreshold(CouponVoucherPreferentialRuleConfig ruleConfig)
		{
			if (ruleConfig == null)
				return string.Empty;

			if (ruleConfig.PreferentialType == CouponPreferentialType.OrderSatisfy)
				return $"满￥{ruleConfig.SatisfyAmount}可用";
			else if (ruleConfig.PreferentialType == CouponPreferentialType.AmountSatisfy)
				return $"每满￥{ruleConfig.SatisfyAmount}可用";

			return "无门槛";
		}

		/// <summary>
		/// Only OrderSatisfy gets an amount label here; AmountSatisfy falls through to "无门槛" like
		/// NoThreshold.
		/// </summary>
		public static string GetCouponThreshold(CouponDiscountPreferentialRuleConfig ruleConfig)
		{
			if (ruleConfig == null)
				return string.Empty;

			if (ruleConfig.PreferentialType == CouponPreferentialType.OrderSatisfy)
				return $"满￥{ruleConfig.SatisfyAmount}可用";

			return "无门槛";
		}

		public static string GetCouponThreshold(CouponGoodPreferentialRuleConfig ruleConfig)
		{
			if (ruleConfig == null)
				return string.Empty;

			if (ruleConfig.PreferentialType == CouponPreferentialType.OrderSatisfy)
				return $"满￥{ruleConfig.SatisfyAmount}可用";
			else if (ruleConfig.PreferentialType == CouponPreferentialType.AmountSatisfy)
				return $"每满￥{ruleConfig.SatisfyAmount}可用";

			return "无门槛";
		}

		/// <summary>
		/// Ignores PreferentialType and labels by SatisfyNum alone, e.g. SatisfyNum 3 gives 满3份可用.
		/// </summary>
		public static string GetCouponThreshold(CouponWhichNumDiscountPreferentialRuleConfig ruleConfig)
		{
			return $"满{ruleConfig.SatisfyNum}份可用";
		}

		/// <summary>
		/// Same dispatch as GetCouponThreshold, but it produces the benefit text rather than the
		/// usage condition.
		/// </summary>
		public static string GetPreferentialStr(string ruleConfig, CouponType couponType)
		{
			if (string.IsNullOrWhiteSpace(ruleConfig))
				return string.Empty;

			switch (couponType)
			{
				case CouponType.Voucher:
					return GetPreferentialStr(SystemJsonConvert.Deserialize<CouponVoucherPreferentialRuleConfig>(ruleConfig));
				case CouponType.Discount:
					return GetPreferentialStr(SystemJsonConvert.Deserialize<CouponDiscountPreferentialRuleConfig>(ruleConfig));
				case CouponType.Good:
					return GetPreferentialStr(SystemJsonConvert.Deserialize<CouponGoodPreferentialRuleConfig>(ruleConfig));
				case CouponType.WhichNumDiscount:
					return GetPreferentialStr(SystemJsonConvert.Deserialize<CouponWhichNumDiscountPreferentialRuleConfig>(ruleConfig));
				default:
					return string.Empty;
			}
		}

		public static string GetPreferentialStr(CouponVoucherPreferentialRuleConfig ruleConfig)
		{
			// The "0.##" format drops trailing zeros and keeps at most two decimals: 20.50 becomes
			// ￥20.5 and 20.00 becomes ￥20.
			return "￥" + ruleConfig.PreferentialAmount.ToString("0.##");
		}

		public static string GetPreferentialStr(CouponDiscountPreferentialRuleConfig ruleConfig)
		{
			// The discount is shown with the 折 suffix, e.g. 8.5 prints 8.5折.
			return ruleConfig.PreferentialDiscount.ToString("0.##") + "折";
		}

		public static string GetPreferentialStr(CouponGoodPreferentialRuleConfig ruleConfig)
		{
			// Goods coupons get no value text, so the result is always empty.
			return string.Empty;
		}

		public static string GetPreferentialStr(CouponWhichNumDiscountPreferentialRuleConfig ruleConfig)
		{
			return ruleConfig.PreferentialDiscount.ToString("0.##") + "折";
		}
	}
}
