/*
 * Prints the dish's second name, read from the linked Dish record when the item is constructed.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishName2PrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishName2"; }
        }

        /// <summary>
        /// 菜品英文名称
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public DishName2PrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // Requires CurrentOrderDish.Dish to be set, since this item has no empty-string
            // fallback.
            Value = CurrentOrderDish.Dish.DishName2;
        }
    }
}
