using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 打印状态
    /// </summary>
    public enum PrintStatus
    {
        /// <summary>
        /// 未打印
        /// </summary>
        [EnumDescription("未打印")]
        NoPrint = 0,

        /// <summary>
        /// 已打印
        /// </summary>
        [EnumDescription("已打印")]
        HasDone = 1
    }
}
