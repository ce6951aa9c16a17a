/*
 * This print item carries just the key "TakeoutArrival" and takes its value from the base
 * data-source lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 外卖送达时间
    /// </summary>
    public class TakeoutArrivalPrintItem : BasePrintItem
    {
        public override string ItemKey => "TakeoutArrival";

        public TakeoutArrivalPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
