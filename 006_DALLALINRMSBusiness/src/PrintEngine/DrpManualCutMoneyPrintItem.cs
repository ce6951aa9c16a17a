/*
 * Declares the print item keyed DrpManualCutMoney. Its constructor only forwards the format detail
 * to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpManualCutMoneyPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpManualCutMoney"; }
        }

        public DrpManualCutMoneyPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
