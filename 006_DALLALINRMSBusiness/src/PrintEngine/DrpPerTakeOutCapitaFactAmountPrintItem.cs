/*
 * Defines the per-person takeaway received-amount print item. It has a constant
 * DrpPerTakeOutCapitaFactAmount key and a constructor that only passes the format detail to
 * BasePrintItem.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_外卖人均实收 打印项对象
    /// </summary>
    public class DrpPerTakeOutCapitaFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpPerTakeOutCapitaFactAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPerTakeOutCapitaFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
