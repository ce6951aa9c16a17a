/*
 * Extension kinds for an order dish line, with values 0 to 3.
 */
namespace DALLALIN.RMS.DTO
{
    public enum OrderDishExtendItemType
    {
        None = 0,

        Promotion = 1,

        CohereDish = 2,

        /// <summary>
        /// 自定义套餐（不能再加入临时套餐）
        /// </summary>
        CustomPackage = 3
    }
}
