using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 第三方配送订单配送状态
    /// </summary>
    public enum ThirdTakeoutDeliveryStatus
    {
        /// <summary>
        /// 待配送
        /// </summary>
        [Description("待配送")]
        PendingDelivery = 0,

        /// <summary>
        /// 配送中
        /// </summary>
        [Description("配送中")]
        Delivering = 1,

        /// <summary>
        /// 配送完成
        /// </summary>
        [Description("配送完成")]
        DeliveryCompleted = 2,

        /// <summary>
        /// 配送失败
        /// </summary>
        [Description("配送失败")]
        DeliveryFailed = 3
    }
}
