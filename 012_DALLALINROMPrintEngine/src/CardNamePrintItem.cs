/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's CardName
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardNamePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardName"; }
        }

        public CardNamePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
