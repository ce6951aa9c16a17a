/*
 * This print item carries just the key "TranFlowNo" and takes its value from the base data-source
 * lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 流水销售编号
    /// </summary>
    public class TranFlowNoPrintItem : BasePrintItem
    {

        public override string ItemKey => "TranFlowNo";

        public TranFlowNoPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
