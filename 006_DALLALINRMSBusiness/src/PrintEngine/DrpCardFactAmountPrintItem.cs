/*
 * Declares the print item keyed DrpCardFactAmount. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpCardFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpCardFactAmount"; }
        }

        public DrpCardFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
