/*
 * Print item for the SltTitle key; apart from the key it only passes the format detail to
 * BasePrintItem, which supplies the value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltTitlePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltTitle"; }
        }

        public SltTitlePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
