/*
 * Prints the dish's raw CreatedBy id as DishCreaterNo, with no staff lookup and no check, so an id
 * of zero is printed as it is.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishCreaterNoPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishCreaterNo";
            }
        }

        public DishCreaterNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            this.Value = this.CurrentOrderDish.CreatedBy;
        }
    }
}
