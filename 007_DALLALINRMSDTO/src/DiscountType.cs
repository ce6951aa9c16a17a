namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 点菜明细折扣类型（order_dish.discount_type）中不参与口味折扣的取值；
    /// 0 无折扣、1 常规折扣等见 OrderDishDiscountType
    /// </summary>
    public static class DiscountType
    {
        /// <summary>
        /// 常规折扣
        /// </summary>
        public const int Normal = 1;

        /// <summary>
        /// 时价菜
        /// </summary>
        public const int 时价菜 = 7;

        /// <summary>
        /// 外卖赠送
        /// </summary>
        public const int 外卖赠送 = 8;
    }
}
