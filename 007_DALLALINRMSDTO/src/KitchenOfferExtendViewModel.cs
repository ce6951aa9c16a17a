/*
 * Describes one dish's assignment to a kitchen or bar printing plan. It joins the dish's identity,
 * serial, spell and small and big category names with the plan's id and name, the original plan's
 * id and name, and the printer id. PrintBillType 0 means a kitchen ticket and 1 a bar ticket.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 厨打二次封装实体
    /// </summary>
    public class KitchenOfferExtendViewModel
    {
        public int DishId { get; set; }
        public int ActionType { get; set; }
        public long KitchenOfferExtendId { get; set; }
        public long KitchenOfferId { get; set; }

        /// <summary>
        /// 打印类型：0厨打1吧打
        /// </summary>
        public int PrintBillType { get; set; }
        public long OriginalOfferId { get; set; }
        public string OriginalOfferName { get; set; }
        /// <summary>
        /// 菜名
        /// </summary>
        public string DishName { get; set; }

        public string DishSerial { get; set; }
        public string DishSpell { get; set; }

        /// <summary>
        /// 小分类名
        /// </summary>
        public string SmallDishTypeName { get; set; }

        /// <summary>
        /// 大分类名
        /// </summary>
        public string BigDishTypeName { get; set; }

        /// <summary>
        /// 打印方案名称
        /// </summary>
        public string OfferName { get; set; }
        public long PrinterId { get; set; }
        public int DishTypeId { get; set; }
    }
}
