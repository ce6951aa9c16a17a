/*
 * Print item for the ReturnDishAmount key; it takes no order-dish row and leaves the value
 * entirely to BasePrintItem and the format detail.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class ReturnDishAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ReturnDishAmount"; }
        }

        public ReturnDishAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
