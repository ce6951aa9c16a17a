/*
 * Declares the print item keyed DrpFreeFillMinimumCharge. Its constructor only forwards the format
 * detail to BasePrintItem, and this class assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpFreeFillMinimumChargePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpFreeFillMinimumCharge"; }
        }

        public DrpFreeFillMinimumChargePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
