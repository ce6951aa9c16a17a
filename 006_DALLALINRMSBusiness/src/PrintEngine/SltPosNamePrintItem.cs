/*
 * Print item for the SltPosName key; apart from the key it only passes the format detail to
 * BasePrintItem, which supplies the value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    public class SltPosNamePrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get { return "SltPosName"; }
        }

        public SltPosNamePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        { 
        
        
        }
    }

}
