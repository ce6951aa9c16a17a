/*
 * This print item carries just the key "BookOrderTime" and relies entirely on the base data-source
 * lookup to get its value.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 预约时间
    /// </summary>
    public class BookOrderTimePrintItem : BasePrintItem
    {
        public override string ItemKey => "BookOrderTime";

        public BookOrderTimePrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
