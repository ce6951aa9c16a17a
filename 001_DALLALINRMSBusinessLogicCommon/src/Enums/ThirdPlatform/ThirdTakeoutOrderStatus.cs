using System.ComponentModel;

namespace DALLALIN.RMS.BusinessLogicCommon.Enums.ThirdPlatform
{
    /// <summary>
    /// 外卖订单当前环节状态
    /// </summary>
    public enum ThirdTakeoutOrderStatus
    {
        /// <summary>
        /// 待处理
        /// </summary>
        [Description("待处理")]
        Pending = 0,

        /// <summary>
        /// 已确认
        /// </summary>
        [Description("已确认")]
        Accepted = 1,

        /// <summary>
        /// 已完成
        /// </summary>
        [Description("已完成")]
        Finish = 2,

        /// <summary>
        /// 已退菜
        /// </summary>
        [Description("已退菜")]
        Returned = 3,

        /// <summary>
        /// 已拒绝
        /// </summary>
        [Description("已拒绝")]
        Rejected = 4,

        /// <summary>
        /// 已取消
        /// </summary>
        [Description("已取消")]
        Cancelled = 5,


    }
}
