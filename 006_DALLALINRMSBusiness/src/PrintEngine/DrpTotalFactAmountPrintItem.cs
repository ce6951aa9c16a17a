/*
 * Declares the print item keyed DrpTotalFactAmount. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpTotalFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpTotalFactAmount"; }
        }

        public DrpTotalFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
