using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 外卖订单流程状态
    /// </summary>
    public enum TakeoutOrderStepStatus
    {
        /// <summary>
        /// 待接单
        /// </summary>
        [Description("待接单")]
        WatingAcceptOrder = 1,

        /// <summary>
        /// 待制作
        /// </summary>
        [Description("待制作")]
        WatingCooking = 2,

        /// <summary>
        /// 制作中
        /// </summary>
        [Description("制作中")]
        Cooking = 3,

        /// <summary>
        /// 待出餐
        /// </summary>
        [Description("待出餐")]
        WatingMeal = 4,

        /// <summary>
        /// 待配送
        /// </summary>
        [Description("待配送")]
        WatingDelivery = 5,

        /// <summary>
        /// 配送中
        /// </summary>
        [Description("配送中")]
        PendingDelivery = 6,

        /// <summary>
        /// 已送达
        /// </summary>
        [Description("已送达")]
        CompleteDelivery = 7,

        /// <summary>
        /// 已完成
        /// </summary>
        [Description("已完成")]
        Finish = 8,

        /// <summary>
        /// 已取消
        /// </summary>
        [Description("已取消")]
        Cancelled = 9,
    }
}
