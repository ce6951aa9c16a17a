/*
 * Declares the print item keyed DrpPerBillAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpPerBillAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpPerBillAmount"; }
        }

        public DrpPerBillAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
