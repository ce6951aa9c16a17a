using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 销售报表DTO
    /// </summary>
    public class SaleReportQueryDTO
    {
        /// <summary>
        /// 起始营业日
        /// </summary>
        public DateTime BeginBusinessDate { get; set; }
        /// <summary>
        /// 终止营业日
        /// </summary>
        public DateTime EndBusinessDate { get; set; }
        /// <summary>
        /// 菜式查询方式
        /// </summary>
        public SaleReportDishQueryType DishQueryType { get; set; }
        /// <summary>
        /// 统计方式
        /// </summary>
        public SaleReportStatisType StatisType { get; set; }
        /// <summary>
        /// 统计类型ID
        /// </summary>
        public int StaticId { get; set; }
        /// <summary>
        /// 按台位区域统计
        /// </summary>
        public int FloorId { get; set; }
        /// <summary>
        /// 班段
        /// </summary>
        public int BusinessTimespanId { get; set; }
        /// <summary>
        /// 销售配置—小类
        /// </summary>
        public string[] SaleConfigSmallDishTypes { get; set; }
        /// <summary>
        /// 销售菜品分组方式
        /// </summary>
        public int SaleDishGroupType { get; set; }
        /// <summary>
        /// 生效
        /// </summary>
        public bool IsDataManage { get; set; }
        /// <summary>
        /// 主单ID列表存储数据
        /// </summary>
        public List<long> DataManageConsumptionIds { get; set; }
    }
}
