using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 在职类型
    /// </summary>
    public enum StaffJobStatusType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        All = -1,

        /// <summary>
        /// 停用
        /// </summary>
        [EnumDescription("停用")]
        Stop = 0,

        /// <summary>
        /// 启用
        /// </summary>
        [EnumDescription("启用")]
        Enable = 1
    }
}
