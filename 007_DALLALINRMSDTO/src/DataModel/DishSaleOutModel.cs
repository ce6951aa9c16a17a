using System.Collections.Generic;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 沽清检查用的菜品沽清数据（含多单位剩余数量）
    /// </summary>
    public class DishSaleOutModel
    {
        /// <summary>
        /// 沽清类型 1全部沽清 2限量
        /// </summary>
        public int SaleOutType { get; set; }

        /// <summary>
        /// 是否多单位 1是
        /// </summary>
        public int IsPortions { get; set; }

        /// <summary>
        /// 多单位沽清方式 2按单位分别限量
        /// </summary>
        public int PortionsMode { get; set; }

        /// <summary>
        /// 当前单位ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// 各单位的剩余数量
        /// </summary>
        public List<DishSaleOutUnitModel> PortionsMap { get; set; }
    }

    /// <summary>
    /// 单位的剩余数量
    /// </summary>
    public class DishSaleOutUnitModel
    {
        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 剩余可售数量
        /// </summary>
        public decimal AvailableNum { get; set; }
    }
}
