/*
 * Declares the print field keyed "MeituanOrderCount" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖笔数
    /// </summary>
    public class MeituanOrderCountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanOrderCount";
            }
        }

        public MeituanOrderCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
