using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 会员卡类型
    /// </summary>
    public enum MemberCardType
    {
        /// <summary>
        /// 系统会员卡
        /// </summary>
        [Description("会员卡")]
        MemberCard = 1,
        /// <summary>
        /// 礼品卡
        /// </summary>
        [Description("礼品卡")]
        GiftCard = 2,
        /// <summary>
        /// 电子卡
        /// </summary>
        [Description("电子卡")]
        ElectronicCard = 3
    }
}
