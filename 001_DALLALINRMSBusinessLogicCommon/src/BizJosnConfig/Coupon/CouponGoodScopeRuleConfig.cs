/*
 * Inherits all shared scope rules unchanged and declares no members itself.
 */
namespace DALLALIN.RMS.BusinessLogicCommon.BizJosnConfig.Coupon
{
	public class CouponGoodScopeRuleConfig : CouponScopeRuleConfig
	{

	}
}
