/*
 * Declares the print item keyed DrpFactAmount. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpFactAmount"; }
        }

        public DrpFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
