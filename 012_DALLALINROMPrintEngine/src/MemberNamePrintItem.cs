/*
 * Print item whose Value, unless assigned, is read by reflection from the page data source's
 * MemberName property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class MemberNamePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "MemberName"; }
        }

        public MemberNamePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
