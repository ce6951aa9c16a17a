using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.DTO.Print.PreIncome;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 打印次数
    /// </summary>
    public class PrintCountPrintItem : BasePrintItem
    {

        /// <summary>
        /// Reads PrintCount from the data source's key/value table, or else from a property of that
        /// name.
        /// </summary>
        public override string ItemKey => "PrintCount";

        public PrintCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
