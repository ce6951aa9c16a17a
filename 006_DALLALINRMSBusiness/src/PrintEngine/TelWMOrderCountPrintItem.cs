/*
 * Declares the print field keyed "TelWMOrderCount" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 电话外卖笔数
    /// </summary>
    public class TelWMOrderCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "TelWMOrderCount";
            }
        }

        public TelWMOrderCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
