/*
 * Sets the DishReminderDate print item to the dish's DishReminderDate exactly as stored on
 * CurrentOrderDish. No formatting or check is applied here.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishReminderDatePrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishReminderDate";
            }
        }

        public DishReminderDatePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            this.Value = this.CurrentOrderDish.DishReminderDate;
        }
    }
}
