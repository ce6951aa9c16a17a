using System.ComponentModel;

namespace DALLALIN.RMS.Enums.Coupon
{
    /// <summary>
    /// 优惠券类型
    /// </summary>
    public enum CouponType
    {
        /// <summary>
        /// 优惠额度<see cref="VoucherAmount"/>优惠比例<see cref="Discount"/>排除菜品类型<see cref="DishTypeIds"/>
        /// </summary>
        [Description("代金券")]
        Voucher = 3001001,
        /// <summary>
        /// 优惠比例<see cref="Discount"/>优惠上限[-1为不限制]<see cref="DiscountLimitAmount"/>排除菜品类型<see cref="DishTypeIds"/>
        /// </summary>
        [Description("折扣券")]
        Discount = 3001002,
        /// <summary>
        /// 赠菜品<see cref="DishIds"/>赠份数<see cref="GiftDishCount"/>
        /// <para>排除菜品类型<see cref="DishTypeIds"/>限制菜品只能<see cref="Weixin_Dish_Id_query_flag"/>(消费时使用类型: dish_type)[type song_dish_type已废弃使用]</para>
        /// </summary>
        [Description("菜品券")]
        Good = 3001003,
        /// <summary>
        /// Unlike the other coupon types, it has no comment listing which fields it uses. Its value
        /// continues the 3001xxx sequence.
        /// </summary>
        [Description("第N份折扣券")]
        WhichNumDiscount = 3001004

    }
}
