/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's CardType
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardTypePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardType"; }
        }

        public CardTypePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
