/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CostMoney property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CostMoneyPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CostMoney"; }
        }

        public CostMoneyPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
