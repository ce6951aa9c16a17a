/*
 * Declares the print item keyed DrpPreferentialAmount. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpPreferentialAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpPreferentialAmount"; }
        }

        public DrpPreferentialAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
