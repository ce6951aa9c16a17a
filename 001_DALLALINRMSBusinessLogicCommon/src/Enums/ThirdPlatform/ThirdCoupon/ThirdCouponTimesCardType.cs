/*
 * None = 0, labelled as not a times card, is also the default value; Normal and Tiered follow.
 */
using System.ComponentModel;
namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform.ThirdCoupon
{
    public enum ThirdCouponTimesCardType
    {
        [Description("非次卡")]
        None = 0,
        [Description("普通次卡")]
        Normal = 1,
        [Description("阶梯次卡")]
        Tiered = 2,
    }
}
