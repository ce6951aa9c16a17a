using System;

namespace DALLALIN.RMS.DTO.DataDTO.Dish
{
    /// <summary>
    /// 菜品交叉沽清记录
    /// </summary>
    [Serializable]
    public class DishStockSupplyLogInfo
    {
        /// <summary>
        /// 进货单Id
        /// </summary>
        public int SupplyDishId { get; set; }
        /// <summary>
        /// 标识单号
        /// </summary>
        public string SerialNo { get; set; }

        /// <summary>
        /// 组织Id
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// 菜Id
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public int DishUnitId { get; set; }

        /// <summary>
        /// 菜量
        /// </summary>
        public decimal DishNum { get; set; }
    }
}
