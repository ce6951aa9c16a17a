/*
 * Prints the ordered quantity of the current dish, taken from DishNum at construction without
 * subtracting returned units.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品数量
    /// </summary>
    public class DishNumPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishNum"; }
        }

        public DishNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            Value = CurrentOrderDish.DishNum;
        }
    }
}
