using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 预订系统选台流程 或者 预订入座 台单
    /// </summary>
    public enum BookDiningTableType
    {
        /// <summary>
        /// Zero means neither the booking table-pick flow nor booking seating.
        /// </summary>
        None = 0,

        /// <summary>
        /// 预订选台
        /// </summary>
        [EnumDescription("预订选台")]
        BookTable = 1,

        /// <summary>
        /// 预订入座
        /// </summary>
        [EnumDescription("预订入座")]
        OpenTable = 2,
    }
}
