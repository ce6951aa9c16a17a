using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.TakeNumber
{
    /// <summary>
    /// 呼叫取餐状态
    /// </summary>
    public enum CallNumberStatus
    {
        /// <summary>
        /// 待呼叫
        /// </summary>
        [Description("待叫号")]
        PendingCall = 1,
        /// <summary>
        /// 呼叫中
        /// </summary>
        [Description("叫号中")]
        CallingIn = 2,
        /// <summary>
        /// 已呼叫
        /// </summary>
        [Description("已叫号")]
        Called = 3,
    }
}
