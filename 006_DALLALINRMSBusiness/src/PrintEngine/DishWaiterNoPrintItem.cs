/*
 * Prints the StaffSerial of the dish's waiter as DishWaiterNo. The serial is taken from the
 * WaiterInfo object that is already on the dish.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishWaiterNoPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishWaiterNo";
            }
        }

        public DishWaiterNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            string value = string.Empty;
            // Without WaiterInfo the value stays the empty string, so the null case never reaches
            // StaffSerial.
            if (this.CurrentOrderDish.WaiterInfo != null)
            {
                value = this.CurrentOrderDish.WaiterInfo.StaffSerial;
            }

            this.Value = value;
        }
    }
}
