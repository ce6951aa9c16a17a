using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 时段收费方案类型
    /// </summary>
    public enum TimeChargeOfferType
    {
        /// <summary>
        /// 固定
        /// </summary>
        [EnumDescription("固定")]
        Fixed = 1,
        /// <summary>
        /// 每周天单独设置
        /// </summary>
        [EnumDescription("每周天单独设置")]
        WeekDay,
        /// <summary>
        /// 自选固定方案
        /// </summary>
        [EnumDescription("自选固定方案")]
        SelectFixed
    }
}
