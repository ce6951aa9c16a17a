using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 台位操作类型
    /// </summary>
    public enum TableOperationType
    {
        /// <summary>
        /// 没有指定，将根据台位使用情况进行调整
        /// </summary>
        None = 0,

        /// <summary>
        /// 已点菜才可加台
        /// </summary>
        [EnumDescription("加台")]
        AddTables = 1,

        /// <summary>
        /// 全部空闲才可并台
        /// </summary>
        [EnumDescription("并台/取消并台")]
        MergeOrCancelMergeTables = 2
    }
}
