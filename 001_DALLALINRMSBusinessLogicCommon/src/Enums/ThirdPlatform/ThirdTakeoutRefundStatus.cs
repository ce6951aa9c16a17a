using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 退款状态
    /// </summary>
    public enum ThirdTakeoutRefundStatus
    {
        /// <summary>
        /// 无退款
        /// </summary>
        [Description("无退款")]
        NoRefund = 0,

        /// <summary>
        /// 退款中
        /// </summary>
        [Description("退款中")]
        RefundApply = 1,

        /// <summary>
        /// 已退款
        /// </summary>
        [Description("已退款")]
        Refunded = 2,

        /// <summary>
        /// 拒绝退款
        /// </summary>
        [Description("拒绝退款")]
        Rejected = 3
    }
}
