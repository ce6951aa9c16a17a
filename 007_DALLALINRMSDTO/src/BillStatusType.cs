using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// ALL is zero and only selects every state when querying.
    /// </summary>
    public enum BillStatusType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [EnumDescription("全部")]
        ALL = 0,

        /// <summary>
        /// 未审核
        /// </summary>
        [EnumDescription("未审核")]
        UnChecked = 1,

        /// <summary>
        /// 已审核
        /// </summary>
        [EnumDescription("已审核")]
        Checked = 2
    }
}
