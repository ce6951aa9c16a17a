/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's CardNo
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardNo"; }
        }

        public CardNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
