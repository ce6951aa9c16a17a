/*
 * Defines three whole-report print items: down-payment count, down-payment amount and open-table
 * count. Each returns only its constant ItemKey and forwards the format detail to BasePrintItem,
 * without assigning a Value itself.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{



    /// <summary>
    /// 餐厅_预收笔数
    /// </summary>
    public class DrpDownPaymentCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Takes no row object, so the figure for this key is not computed in this class.
        /// </summary>
        public override string ItemKey { get { return "DrpDownPaymentCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpDownPaymentCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_开台笔数
    /// </summary>
    public class OpenTableCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Declared between the two down-payment items but independent of them; declaration order
        /// has no effect on the keys.
        /// </summary>
        public override string ItemKey { get { return "OpenTableCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public OpenTableCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_预收金额
    /// </summary>
    public class DrpDownPaymentAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpDownPaymentAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpDownPaymentAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
