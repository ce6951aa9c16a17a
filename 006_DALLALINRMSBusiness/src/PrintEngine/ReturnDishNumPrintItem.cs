/*
 * Print item for the ReturnDishNum key; it takes no order-dish row and leaves the value entirely
 * to BasePrintItem.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class ReturnDishNumPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "ReturnDishNum"; }
        }

        public ReturnDishNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
