/*
 * Print item whose Value, unless assigned, is read by reflection from the data source's OrgName
 * property.
 */
using DALLALIN.RMS.PrintModel.ROM;

namespace DALLALIN.ROM.PrintEngine
{
    public class OrgNamePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "OrgName"; }
        }

        public OrgNamePrintItem(PrintFormatDetailModel printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
   
        }
    }
}
