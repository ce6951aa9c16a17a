/*
 * Declares the print field keyed "MeituanAmount" on top of BasePrintItem; its constructor only
 * forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖总金额（含配送费）
    /// </summary>
    public class MeituanAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanAmount";
            }
        }

        public MeituanAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
