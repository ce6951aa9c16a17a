/*
 * Declares the print item keyed DrpMemberPreferentialAmount. Its constructor only forwards the
 * format detail to BasePrintItem, and this class assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpMemberPreferentialAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpMemberPreferentialAmount"; }
        }

        public DrpMemberPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
