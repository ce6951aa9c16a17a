/*
 * This print item carries just the key "CustomerPhone" and takes its value from the base
 * data-source lookup.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 客人电话
    /// </summary>
    public class CustomerPhonePrintItem : BasePrintItem
    {
        public override string ItemKey => "CustomerPhone";

        public CustomerPhonePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
