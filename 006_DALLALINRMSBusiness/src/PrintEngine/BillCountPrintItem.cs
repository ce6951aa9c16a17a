/*
 * Only supplies the key "BillCount"; its value is read from the data source entry or property with
 * that name.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 单据张数
    /// </summary>
    public class BillCountPrintItem : BasePrintItem
    {
        public override string ItemKey => "BillCount";

        public BillCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
