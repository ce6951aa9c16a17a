using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// All is zero and has no caption; None means unhandled, not empty.
    /// </summary>
    public enum CustomerCallStateEnum
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,
        /// <summary>
        /// 响铃
        /// </summary>
        [EnumDescription("响铃")]
        Calling = 1,
        /// <summary>
        /// 未处理
        /// </summary>
        [EnumDescription("未处理")]
        None = 2,
        /// <summary>
        /// 已处理
        /// </summary>
        [EnumDescription("已处理")]
        Done = 3,
        /// <summary>
        /// 忽略
        /// </summary>
        [EnumDescription("忽略")]
        Ingnore = 4
    }
}
