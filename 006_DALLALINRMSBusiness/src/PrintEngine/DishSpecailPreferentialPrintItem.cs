/*
 * Sets the DishSpecailPreferential print item to the dish's SpecialPreferentialAmount on its own.
 * The same amount is also one of the three parts summed by DishPreferentialAmountPrintItem.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishSpecailPreferentialPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishSpecailPreferential";
            }
        }

        public DishSpecailPreferentialPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            this.Value = this.CurrentOrderDish.SpecialPreferentialAmount;
        }
    }
}
