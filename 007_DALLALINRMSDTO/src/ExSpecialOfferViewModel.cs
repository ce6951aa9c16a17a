/*
 * Holds one dish's prices under a price-change plan: a normal price, two VIP prices, the portion
 * id and the plan id.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 变价方案菜品实体
    /// </summary>
    public class ExSpecialOfferViewModel
    {
        //成员属性
        public string DishId { get; set; }
        public decimal Price { get; set; }
        public decimal VipPrice1 { get; set; }
        public decimal VipPrice2 { get; set; }
        /// <summary>
        /// Dish and portion ids are strings here, while SpecialOfferId is an int.
        /// </summary>
        public string DishPortionsId { get; set; }
        public int SpecialOfferId { get; set; }
    }
}
