/*
 * Declares the print item keyed DrpDiscountServiceFee. Its constructor only forwards the format
 * detail to BasePrintItem and assigns no Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpDiscountServiceFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpDiscountServiceFee"; }
        }

        public DrpDiscountServiceFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
