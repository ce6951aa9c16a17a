/*
 * Supplies only the key "SettleTime"; its value is looked up under that name in the page's data
 * source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 支付时间
    /// </summary>
    public class SettleTimePrintItem : BasePrintItem
    {
        public override string ItemKey => "SettleTime";

        public SettleTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
