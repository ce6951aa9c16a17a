/*
 * Defines the takeaway order-count print item with the constant key DrpTakeOutCount. The
 * constructor only forwards the format detail to BasePrintItem and sets no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_外卖订单数
    /// </summary>
    public class DrpTakeOutCountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpTakeOutCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpTakeOutCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
