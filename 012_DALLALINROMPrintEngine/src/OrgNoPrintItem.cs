/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's OrgNo
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OrgNoPrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OrgNo"; }
        }

        public OrgNoPrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
