using System;

namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// Lists the bookings of one table; the name is used as spelled.
    /// </summary>
    public class FindTalbeBookOrderListQueryModel
    {
        /// <summary>
        /// 看板预订数据自动预警时间检测方式：开始时间
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// 看板预订数据自动预警时间检测方式：结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 查询该餐台的预订单
        /// </summary>
        public int DiningTableId { get; set; }
    }
}
