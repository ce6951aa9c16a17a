using System;
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.Business
{
    /// <summary>
    /// 菜品销售报表
    /// </summary>
    public class SaleReportModel
    {
        /// <summary>
        /// 门店名称
        /// </summary>
        public string ShopName { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        public DateTime BusinessDay { get; set; }

        /// <summary>
        /// 起始营业日
        /// </summary>
        public string BusinessStartDate { get; set; }

        /// <summary>
        /// 结束营业日
        /// </summary>
        public string BusinessEndDate { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// 楼层名称（空为全部）
        /// </summary>
        public string Floor { get; set; }

        /// <summary>
        /// 营业时段名称（空为全部）
        /// </summary>
        public string BusinessTimespan { get; set; }

        /// <summary>
        /// 统计方式
        /// </summary>
        public SaleReportStatisType SaleReportStatisType { get; set; }

        /// <summary>
        /// 菜品销售汇总
        /// </summary>
        public List<DishSalesSummaryLine> SaleDishList { get; set; }
    }
}
