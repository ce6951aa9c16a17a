/*
 * Declares the print item keyed DrpSpecailPreferentialAmount. Its constructor only forwards the
 * format detail to BasePrintItem, and this class assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpSpecailPreferentialAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpSpecailPreferentialAmount"; }
        }

        public DrpSpecailPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
