/*
 * Holds one warehouse-and-material row of a daily stock statistic, with the remaining quantity
 * derived from the opening and sold quantities.
 */
namespace DALLALIN.RMS.DTO
{
    public class DirectDishesStatisticsViewMode
    {
        public int WarehouseId { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public string WarehouseName { get; set; }

        public int MaterialId { get; set; }

        /// <summary>
        /// 原料名称
        /// </summary>
        public string MaterialName { get; set; }

        public decimal BeginningNum { get; set; }

        /// <summary>
        /// 销售数量
        /// </summary>
        public decimal SellMaterialNum { get; set; }

        /// <summary>
        /// 当日剩余（基础单位） 
        /// </summary>
        public decimal ResidueNum
        {
            // This is computed on every read: 10 at the start less 3 sold gives 7. Nothing clamps
            // it, so sales above the start give a negative result.
            get { return this.BeginningNum - this.SellMaterialNum; }
        }
    }
}
