/*
 * Declares the print item keyed DrpPerBillFactAmount. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpPerBillFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpPerBillFactAmount"; }
        }

        public DrpPerBillFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
