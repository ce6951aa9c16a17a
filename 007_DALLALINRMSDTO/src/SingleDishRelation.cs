using System;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费菜品行所代表的一个单品（菜品+份量）
    /// </summary>
    [Serializable]
    public class SingleDishRelation
    {
        /// <summary>
        /// 菜品ID
        /// </summary>
        public int DishId { get; set; }

        /// <summary>
        /// 份量ID
        /// </summary>
        public int DishPortionsId { get; set; }
    }
}
