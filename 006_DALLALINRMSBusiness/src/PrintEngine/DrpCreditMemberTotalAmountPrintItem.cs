/*
 * Print item for the DrpCreditMemberTotalAmount key; it overrides nothing else, so the printed
 * value is left entirely to BasePrintItem and the format detail.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpCreditMemberTotalAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpCreditMemberTotalAmount"; }
        }

        public DrpCreditMemberTotalAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
