/*
 * Declares the print item keyed DrpHasInvoiceAmount. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpHasInvoiceAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpHasInvoiceAmount"; }
        }

        public DrpHasInvoiceAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
