/*
 * Prints the name of the dish's portion size, copied from the order dish's DishPortions when the
 * item is built.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishPortionPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishPortion"; }
        }

        /// <summary>
        /// 菜品份量标签
        /// </summary>
        /// <param name="printFormatDetailInfo"></param>
        /// <param name="orderDish"></param>
        public DishPortionPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            // DishPortions must be non-null here; unlike the shelf-life item, there is no empty
            // fallback.
            Value = CurrentOrderDish.DishPortions.DishPortionsName;
        }
    }
}
