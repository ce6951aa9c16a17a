namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费菜品属性（order_dish.dish_property）
    /// </summary>
    public enum DishPropertyKitchen
    {
        /// <summary>
        /// 正常菜品
        /// </summary>
        正常 = 1,

        /// <summary>
        /// 套餐子菜
        /// </summary>
        套餐子菜 = 2,

        /// <summary>
        /// 组合（多规格）主菜
        /// </summary>
        组合主菜 = 3,

        /// <summary>
        /// 组合（多规格）子菜
        /// </summary>
        组合子菜 = 4,

        /// <summary>
        /// 套餐主菜
        /// </summary>
        套餐主餐 = 5
    }
}
