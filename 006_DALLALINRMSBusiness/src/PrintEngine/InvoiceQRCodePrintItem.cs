/*
 * Declares the print item keyed InvoiceQRCode. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class InvoiceQRCodePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "InvoiceQRCode"; }
        }

        public InvoiceQRCodePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
