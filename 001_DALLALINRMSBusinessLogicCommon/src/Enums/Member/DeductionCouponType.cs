using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 抵用券类型
    /// </summary>
    public enum DeductionCouponType
    {
        /// <summary>
        /// 代金券
        /// </summary>
        [Description("代金券")]
        Voucher = 1,
        /// <summary>
        /// 菜品券
        /// </summary>
        [Description("菜品券")]
        Goods = 10
    }
}
