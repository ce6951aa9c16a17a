/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CardState property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardStatePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardState"; }
        }

        public CardStatePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
