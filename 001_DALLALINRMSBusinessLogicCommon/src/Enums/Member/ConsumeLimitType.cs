using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Member
{
    /// <summary>
    /// 储值消费限制类型
    /// </summary>
    public enum ConsumeLimitType
    {
        /// <summary>
        /// 按照比例限制
        /// </summary>
        [Description("按照比例")]
        Ratio = 1,
        /// <summary>
        /// 按照充值赠储金额
        /// </summary>
        [Description("按照充值赠储金额限制")]
        FixedAmount = 2,
    }
}
