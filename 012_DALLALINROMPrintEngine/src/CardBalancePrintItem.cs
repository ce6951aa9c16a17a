/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * CardBalance property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class CardBalancePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "CardBalance"; }
        }

        public CardBalancePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
