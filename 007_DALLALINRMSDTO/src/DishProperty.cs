/*
 * Classifies each dish line by its role, using values 1 to 9. Only the first three members have a
 * description attribute.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.DTO
{
    public enum DishProperty
    {
        /// <summary>
        /// 普通菜品 
        /// </summary>
        [EnumDescription("正常菜")]
        NormalDish = 1,

        /// <summary>
        /// 多吃主菜
        /// </summary>
        [EnumDescription("一品多吃主商品")]
        DishMultiMain = 2,

        /// <summary>
        /// 多吃子项
        /// </summary>
        [EnumDescription("一品多吃子商品")]
        DishMultiChild = 3,
        /// <summary>
        /// Package through ServiceFeeDish carry no EnumDescription, unlike values 1 to 3.
        /// </summary>
        Package = 4,
        Gift = 5,
        CookDish = 6,
        SpecialDish = 7,
        CurrentNotCalculatedDish = 8,
        /// <summary>
        /// 服务费商品（不计入可打折金额）
        /// </summary>
        ServiceFeeDish = 9,
    }
}
