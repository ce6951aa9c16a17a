using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.MemberActivity
{
    /// <summary>
    /// 营销活动类型
    /// </summary>
    public enum MarketingActivityType
    {
        /// <summary>
        /// None = 0 has no Description, unlike the other members. An unset value reads as None.
        /// </summary>
        None = 0,

        /// <summary>
        /// 开卡有礼
        /// </summary>
        [Description("开卡有礼")]
        ActivityOpenCard = 1002001,

        /// <summary>
        /// 储值活动
        /// </summary>
        [Description("储值活动")]
        ActivityStoredValue = 1002002,

        /// <summary>
        /// 储值活动(智能)
        /// </summary>
        [Description("智能储值活动")]
        ActivitySmartStoredValue = 1002003,

        /// <summary>
        /// 群发短信
        /// </summary>
        [Description("群发短信")]
        SmsMass = 1003001
    }
}
