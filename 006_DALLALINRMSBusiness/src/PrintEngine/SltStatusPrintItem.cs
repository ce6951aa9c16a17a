/*
 * Print item for the SltStatus key; apart from the key it only passes the format detail to
 * BasePrintItem, which supplies the value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltStatusPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltStatus"; }
        }

        public SltStatusPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
