using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Matches OrderPropertyType's 1 and 3, adding All as zero.
    /// </summary>
    public enum OrderProperyEnum
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        All = 0,

        /// <summary>
        /// 酒楼账
        /// </summary>
        [EnumDescription("酒楼")]
        Normal = 1,

        /// <summary>
        /// 快餐账
        /// </summary>
        [EnumDescription("快餐")]
        Snack = 3,
    }
}
