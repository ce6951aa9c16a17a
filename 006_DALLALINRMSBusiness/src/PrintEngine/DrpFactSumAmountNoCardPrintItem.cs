/*
 * Declares the print item keyed DrpFactSumAmountNoCard. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpFactSumAmountNoCardPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpFactSumAmountNoCard"; }
        }

        public DrpFactSumAmountNoCardPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
