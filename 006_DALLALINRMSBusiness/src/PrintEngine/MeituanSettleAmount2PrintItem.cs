/*
 * Declares the print field keyed "MeituanSettleAmount2" on top of BasePrintItem; its constructor
 * only forwards the format detail and no Value is assigned in this class.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 美团外卖期望结算金额（规格行格式）
    /// </summary>
    public class MeituanSettleAmount2PrintItem : BasePrintItem
    {
        public override string ItemKey
        {
            get
            {
                return "MeituanSettleAmount2";
            }
        }

        public MeituanSettleAmount2PrintItem(PosPrintFormatDetailInfo printFormatDetailInfo)
            : base(printFormatDetailInfo)
        {
        }
    }
}
