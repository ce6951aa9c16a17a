/*
 * Declares the print item keyed DrpServiceFee. The constructor passes the format detail to
 * BasePrintItem and sets no Value here.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpServiceFeePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpServiceFee"; }
        }

        public DrpServiceFeePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
