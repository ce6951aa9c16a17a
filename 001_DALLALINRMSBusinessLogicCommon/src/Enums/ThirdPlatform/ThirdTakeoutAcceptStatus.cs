using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 外卖接单状态
    /// </summary>
    public enum ThirdTakeoutAcceptStatus
    {
        /// <summary>
        /// 未接单
        /// </summary>
        [Description("未接单")]
        NotAccepted = 0,

        /// <summary>
        /// 已接单
        /// </summary>
        [Description("已接单")]
        Accepted = 1,

        /// <summary>
        /// 已拒单
        /// </summary>
        [Description("已拒单")]
        Rejected = 2
    }
}
