/*
 * Sets the DishPresentAmount print item to the PresentAmount of the dish that the loop base class
 * supplies as CurrentOrderDish, without any change or check.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishPresentAmountPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishPresentAmount";
            }
        }

        public DishPresentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            this.Value = this.CurrentOrderDish.PresentAmount;
        }
    }
}
