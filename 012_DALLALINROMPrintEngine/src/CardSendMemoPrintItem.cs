/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CardSendMemo property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardSendMemoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardSendMemo"; }
        }

        public CardSendMemoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
