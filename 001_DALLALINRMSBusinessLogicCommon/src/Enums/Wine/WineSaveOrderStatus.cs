using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.Wine
{
    /// <summary>
    /// 存酒单状态（对应 WineSaveOrder.OrderStatus）
    /// </summary>
    public enum WineSaveOrderStatus
    {
        /// <summary>
        /// 寄存中
        /// </summary>
        [Description("寄存中")]
        InStorage = 1,
        /// <summary>
        /// 已取完
        /// </summary>
        [Description("已取完")]
        CompletedRetrieval = 2,
        /// <summary>
        /// 已过期
        /// </summary>
        [Description("已过期")]
        Expired = 3,
    }
}
