/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's Member
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class MemberPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "Member"; }
        }

        public MemberPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
