using System;

namespace DALLALIN.RMS.DTO
{
	public class DishSalesViewModel
    {
        /// <summary>
        /// One sales row per dish, portion and floor for a business date.
        /// </summary>
        public int DishId { get; set; }
        /// <summary>
        /// 菜品编码
        /// </summary>
        public string DishSerial { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public int DishPortionsId { get; set; }
        /// <summary>
        /// 规格名称
        /// </summary>
        public string DishPortionsName { get; set; }
        /// <summary>
        /// 菜品金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal Number { get; set; }
        /// <summary>
        /// 菜品类别ID
        /// </summary>
        public int DishTypeId { get; set; }
        /// <summary>
        /// 菜品类别
        /// </summary>
        public string DishTypeName { get; set; }
        /// <summary>
        /// 楼面ID
        /// </summary>
        public int FloorId { get; set; }
        /// <summary>
        /// 楼面名称
        /// </summary>
        public string FloorName { get; set; }
        /// <summary>
        /// 业务日期
        /// </summary>
        public DateTime BusinessDate { get; set; }
    }
}
