namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 消费菜品的附加费类型（order_dish.tea_type）
    /// </summary>
    public enum TeaTypeKitchen
    {
        /// <summary>
        /// 菜品盒：随主菜点出的餐盒，挂在主菜下（BelongOrderDishId 为主菜）
        /// </summary>
        菜品盒 = 3
    }
}
