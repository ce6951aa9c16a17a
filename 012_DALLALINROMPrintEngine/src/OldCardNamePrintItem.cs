/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OldCardName property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OldCardNamePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OldCardName"; }
        }

        public OldCardNamePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
