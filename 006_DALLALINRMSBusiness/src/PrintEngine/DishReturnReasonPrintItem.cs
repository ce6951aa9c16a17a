/*
 * Prints why a dish was returned. The text is the stored reason only for a returned dish with a
 * non-blank reason, and an empty string otherwise.
 */
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Enums;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 菜品退菜理由
    /// </summary>
    public class DishReturnReasonPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "DishReturnReason"; }
        }

        public DishReturnReasonPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            if (CurrentOrderDish.IsReturn)
            {
                // A whitespace-only reason counts as blank and prints nothing, the same as a dish
                // that was not returned.
                if (!string.IsNullOrWhiteSpace(CurrentOrderDish.DishReturnReason))
                {
                    Value = CurrentOrderDish.DishReturnReason;
                    return;
                }
                Value = string.Empty;
            }
            else
            {
                Value = string.Empty;
            }
        }
    }
}
