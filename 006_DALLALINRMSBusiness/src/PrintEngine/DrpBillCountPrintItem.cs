/*
 * Declares the print item keyed DrpBillCount. Its constructor only hands the format detail to
 * BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpBillCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpBillCount"; }
        }

        public DrpBillCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
