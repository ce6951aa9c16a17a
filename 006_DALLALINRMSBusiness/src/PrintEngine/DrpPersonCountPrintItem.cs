/*
 * Defines the diner-count print item, which returns the constant key DrpPersonCount. Its
 * constructor forwards only the format detail to BasePrintItem and sets no Value.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_人数 打印项对象
    /// </summary>
    public class DrpPersonCountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpPersonCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPersonCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
