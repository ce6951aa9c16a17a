using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Payment
{
    /// <summary>
    /// 退款方式
    /// </summary>
    public enum RefundType
    {
        /// <summary>
        /// 原路退回
        /// </summary>
        [Description("原路退回")]
        ReturnBack = 1,
        /// <summary>
        /// 人工退回
        /// </summary>
        [Description("人工退回")]
        ManualReturn = 2,
        /// <summary>
        /// 指定支付渠道退回
        /// </summary>
        [Description("指定支付渠道退回")]
        OrtherChannel = 3
    }
}
