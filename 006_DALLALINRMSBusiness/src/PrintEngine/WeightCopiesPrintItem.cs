/*
 * Loop print item for order-dish rows. It passes the row object to BaseLoopPrintItem and copies
 * CurrentOrderDish.WeightCopies into Value at construction.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class WeightCopiesPrintItem : BaseLoopPrintItem
    {
        public override string ItemKey
        {
            get { return "WeightCopies"; }
        }
        
        
        public WeightCopiesPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo,object orderDish)
            : base(printFormatDetailInfo,orderDish)
        {
            this.Value = this.CurrentOrderDish.WeightCopies;
        }
    }
}
