/*
 * Declares the print item keyed DrpOperator. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpOperatorPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpOperator"; }
        }

        public DrpOperatorPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
