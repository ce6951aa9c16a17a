/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * OldCardNo property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OldCardNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OldCardNo"; }
        }

        public OldCardNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
