/*
 * Identifies the front-desk report menus by values 0 to 2, each with a display description.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO.Report.Enums
{
    /// <summary>
    /// 前台报表菜单类型
    /// </summary>
    public enum POSReportMenuType
    {
        /// <summary>
        /// Zero is a real menu entry here, not an empty choice.
        /// </summary>
        [EnumDescription("时段客流统计")]
        TimeFramePassengerFlow = 0,
        [EnumDescription("营业情况统计")]
        BusinessStatistics = 1,
        [EnumDescription("未结商品统计")]
        NoSettledDishStatistics = 2,
    }
}
