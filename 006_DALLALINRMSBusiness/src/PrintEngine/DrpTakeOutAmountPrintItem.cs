/*
 * Defines the takeaway revenue print item, which returns the constant key DrpTakeOutAmount. Its
 * constructor passes only the format detail to BasePrintItem and assigns no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_外卖额
    /// </summary>
    public class DrpTakeOutAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpTakeOutAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpTakeOutAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
