/*
 * Declares the print item keyed DrpFillMinimumCharge. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpFillMinimumChargePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpFillMinimumCharge"; }
        }

        public DrpFillMinimumChargePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
