/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's MemberNo
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class MemberNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "MemberNo"; }
        }

        public MemberNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
