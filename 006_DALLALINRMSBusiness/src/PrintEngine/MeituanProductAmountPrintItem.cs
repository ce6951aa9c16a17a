/*
 * Declares the print field keyed "MeituanProductAmount" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned here.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖商品金额
    /// </summary>
    public class MeituanProductAmountPrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanProductAmount";
            }
        }

        public MeituanProductAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
