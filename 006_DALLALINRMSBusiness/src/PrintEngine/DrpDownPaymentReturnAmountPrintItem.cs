/*
 * Defines whole-report print items for down-payment refunds, returned cards, rounding write-offs,
 * and the split of member spending between principal and bonus balance. Every class here returns a
 * constant ItemKey and passes only the format detail to BasePrintItem. None assigns Value or reads
 * a row object, so the figures these items stand for are filled in outside these classes.
 */
using DALLALIN.RMS.DTO.DataModel;

namespace DALLALIN.RMS.Business.PrintEngine
{
    /// <summary>
    /// 餐厅_预收退款
    /// </summary>
    public class DrpDownPaymentReturnAmountPrintItem : BasePrintItem
    {
        /// <summary>
        /// This key covers refunds of down payments and is separate from DrpDownPaymentAmount, so
        /// refunds and receipts are two distinct items.
        /// </summary>
        public override string ItemKey { get { return "DrpDownPaymentReturnAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpDownPaymentReturnAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_退卡笔数
    /// </summary>
    public class DrpReturnCardCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The count and amount of returned cards are separate classes, each with its own key.
        /// </summary>
        public override string ItemKey { get { return "DrpReturnCardCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpReturnCardCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_退卡赠送
    /// </summary>
    public class DrpReturnCardAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpReturnCardAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpReturnCardAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_抹零笔数
    /// </summary>
    public class DrpTicketCountPrintItem : BasePrintItem
    {
        /// <summary>
        /// The rounding items use keys that begin with DrpTicket, even though their summaries
        /// describe rounding off. The key text, not the summary, is what this class reports.
        /// </summary>
        public override string ItemKey { get { return "DrpTicketCount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpTicketCountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_抹零金额
    /// </summary>
    public class DrpTicketAmountPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpTicketAmount"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpTicketAmountPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_会员本金消费总计
    /// </summary>
    public class DrpMemberConsumeSelfMoneySumPrintItem : BasePrintItem
    {
        /// <summary>
        /// Principal and bonus consumption are separate keys, DrpMemberConsumeSelfMoneySum and
        /// DrpMemberConsumeGiveMoneySum, and this class does not add them together.
        /// </summary>
        public override string ItemKey { get { return "DrpMemberConsumeSelfMoneySum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpMemberConsumeSelfMoneySumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }

    /// <summary>
    /// 餐厅_会员赠送消费总计
    /// </summary>
    public class DrpMemberConsumeGiveMoneySumPrintItem : BasePrintItem
    {
        public override string ItemKey { get { return "DrpMemberConsumeGiveMoneySum"; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="printFormatDetailInfo">格式明细信息</param>
        public DrpMemberConsumeGiveMoneySumPrintItem(PosPrintFormatDetailInfo printFormatDetailInfo) : base(printFormatDetailInfo)
        {
        }
    }
}
