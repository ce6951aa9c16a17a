using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 第三方配送订单出餐状态
    /// </summary>
    public enum ThirdTakeoutMealStatus
    {
        /// <summary>
        /// 待出餐
        /// </summary>
        [Description("待出餐")]
        WaitMeal = 0,

        /// <summary>
        /// 已出餐
        /// </summary>
        [Description("已出餐")]
        Out = 1,

        /// <summary>
        /// 出餐确认
        /// </summary>
        [Description("出餐确认")]
        Confirmed = 2
    }
}
