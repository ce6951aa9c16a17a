/*
 * Defines the per-capita received-amount print item. It has a constant DrpPerCapitaFactAmount key
 * and a constructor that only forwards the format detail to BasePrintItem, assigning no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_人均实收
    /// </summary>
    public class DrpPerCapitaFactAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpPerCapitaFactAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPerCapitaFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
