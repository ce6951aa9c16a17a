/*
 * Declares the print item keyed DrpDiscountAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpDiscountAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpDiscountAmount"; }
        }

        public DrpDiscountAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
