/*
 * Declares the print item keyed DrpConsumptionFactAmount. Its constructor only forwards the format
 * detail to BasePrintItem, and this class assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class DrpConsumptionFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "DrpConsumptionFactAmount"; }
        }

        public DrpConsumptionFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {

        }
    }
}
