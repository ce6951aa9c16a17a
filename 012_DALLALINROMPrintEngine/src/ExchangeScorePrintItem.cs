/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * ExchangeScore property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class ExchangeScorePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "ExchangeScore"; }
        }
        public ExchangeScorePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
