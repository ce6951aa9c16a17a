/*
 * Prints the name of the waiter attached to the dish, read from the dish's own WaiterInfo object
 * without any staff lookup.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishWaiterNamePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishWaiterName";
            }
        }

        public DishWaiterNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            string value = string.Empty;
            // A dish without WaiterInfo prints the empty string instead of failing on a null
            // reference.
            if (this.CurrentOrderDish.WaiterInfo != null)
            {
                value = this.CurrentOrderDish.WaiterInfo.StaffName;
            }

            this.Value = value;
        }
    }
}
