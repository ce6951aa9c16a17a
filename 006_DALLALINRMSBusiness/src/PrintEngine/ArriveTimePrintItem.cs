/*
 * Adds nothing to the base item except its key, so Value is found under "ArriveTime" in the page's
 * data source.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 预约时间
    /// </summary>
    public class ArriveTimePrintItem : BasePrintItem
    {
        public override string ItemKey => "ArriveTime";

        public ArriveTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
