using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预订单状态
    /// </summary>
    public enum BookStatusType
    {
        /// <summary>
        /// 全部 只用于查询
        /// </summary>
        [EnumDescription("全部")]
        All = 0,
        /// <summary>
        /// 正常
        /// </summary>
        [EnumDescription("正常")]
        Normal = 1,
        /// <summary>
        /// 已取消
        /// </summary>
        [EnumDescription("已取消")]
        Canceled = 2,
        /// <summary>
        /// 已完成
        /// </summary>
        [EnumDescription("已完成")]
        Completed = 3,
    }
}
