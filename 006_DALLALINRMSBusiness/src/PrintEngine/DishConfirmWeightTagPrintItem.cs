/*
 * Turns the dish's IsConfirmWeight code into a bracketed weighing tag for the DishConfirmWeight
 * print item. The dish comes from CurrentOrderDish on the loop base class.
 */
using DALLALIN.RMS.DTO.DataModel;


namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DishConfirmWeightTagPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "DishConfirmWeight";
            }
        }

        public DishConfirmWeightTagPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo, object orderDish)
            : base(printFormatDetailInfo, orderDish)
        {
            string value = string.Empty;
            // Only codes 2 and 3 get a label. Any other code, including 0, leaves Value as the
            // empty string.
            switch (this.CurrentOrderDish.IsConfirmWeight)
            {
                case 2:
                    value = "(未称重)";
                    break;
                case 3:
                    value = "(已称重)";
                    break;
            }

            this.Value = value;
        }
    }
}
