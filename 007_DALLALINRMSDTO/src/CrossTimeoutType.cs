using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// Zero is normal; higher numbers mean a higher warning level.
    /// </summary>
    public enum CrossTimeoutType
    {
        /// <summary>
        /// 正常
        /// </summary>
        [EnumDescription("正常")]
        Normal = 0,

        /// <summary>
        /// 一级提醒
        /// </summary>
        [EnumDescription("一级提醒")]
        Warn1 = 1,

        /// <summary>
        /// 二级提醒
        /// </summary>
        [EnumDescription("二级提醒")]
        Warn2 = 2,

        /// <summary>
        /// 三级提醒
        /// </summary>
        [EnumDescription("三级提醒")]
        Warn3 = 3,
    }
}
