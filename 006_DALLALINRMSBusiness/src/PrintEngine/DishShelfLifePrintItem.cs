/*
 * Prints the shelf-life value from the dish's Dish record, read once when the item is constructed.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishShelfLifePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishShelfLife"; }
        }

        /// <summary>
        /// 菜品保质期
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public DishShelfLifePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // An order dish without a Dish record prints an empty string instead of failing on the
            // null.
            Value = CurrentOrderDish.Dish == null ? "" : CurrentOrderDish.Dish.ShelfLife;
        }
    }
}
