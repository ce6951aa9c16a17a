/*
 * Defines whole-report print items for takeaway averages and packing, re-settled orders and diner
 * counts by gender. Every class returns one constant ItemKey and forwards only the format detail
 * to BasePrintItem, so none reads a row or assigns Value. The per-order takeaway averages here use
 * separate keys from the per-person takeaway averages, DrpPerTakeOutCapitaAmount and
 * DrpPerTakeOutCapitaFactAmount.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_单均外卖
    /// </summary>
    public class DrpPerTakeOutAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Average takeaway amount per order. Nothing here divides a total by a count, so the
        /// figure for this key is supplied from outside this class.
        /// </summary>
        public override string ItemKey { get { return "DrpPerTakeOutAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPerTakeOutAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_外卖打包费
    /// </summary>
    public class DrpPackTakeOutAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The packing fee and the packing order count are two separate keys, DrpPackTakeOutAmount
        /// and DrpPackTakeOutCount.
        /// </summary>
        public override string ItemKey { get { return "DrpPackTakeOutAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPackTakeOutAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_打包单数
    /// </summary>
    public class DrpPackTakeOutCountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpPackTakeOutCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPackTakeOutCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
    /// <summary>
    /// 餐厅_反结账单数
    /// </summary>
    public class ReSettleOrderCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// ReSettleOrderCount and the gender counts have no Drp prefix in their keys, unlike most
        /// keys in these files; the text is reported as written.
        /// </summary>
        public override string ItemKey { get { return "ReSettleOrderCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public ReSettleOrderCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
    
    /// <summary>
    /// 餐厅_单均实付
    /// </summary>
    public class DrpPerTakeOutFactAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// Average paid per takeaway order, kept separate from the average-amount key
        /// DrpPerTakeOutAmount.
        /// </summary>
        public override string ItemKey { get { return "DrpPerTakeOutFactAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpPerTakeOutFactAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_男性消费人数
    /// </summary>
    public class ManPeopleNumPrintItem : BasePrintItem
    {
        /// <summary>
        /// Male and female diner counts are separate keys, and they are not summed into
        /// DrpPersonCount here.
        /// </summary>
        public override string ItemKey { get { return "ManPeopleNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public ManPeopleNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
    
    /// <summary>
    /// 餐厅_女性消费人数
    /// </summary>
    public class LadyPeopleNumPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "LadyPeopleNum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public LadyPeopleNumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
