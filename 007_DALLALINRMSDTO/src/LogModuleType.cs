using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 本地日志记录的模块类型
    /// </summary>
    public enum LogModuleType
    {
        /// <summary>
        /// POS
        /// </summary>
        [EnumDescription("前台系统")]
        POS = 10,
    }
}
