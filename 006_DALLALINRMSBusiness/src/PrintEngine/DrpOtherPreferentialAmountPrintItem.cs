/*
 * Declares the print item keyed DrpOtherPreferentialAmount. Its constructor only forwards the
 * format detail to BasePrintItem, and this class assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpOtherPreferentialAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpOtherPreferentialAmount"; }
        }

        public DrpOtherPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
