/*
 * Carries the fields of a credit repayment ticket: store name, repayment number, payment method, a
 * nested repayment-detail block and footer fields including the transaction time.
 * SetPrintModelData accepts only a CreditRepaymentPrintModel in PrintData, copies its five data
 * fields into this instance and throws for anything else.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;

namespace DALLALIN.RMS.BusinessLogicCommon.PrintModel.Credit
{
    /// <summary>
    /// 挂账还款小票打印模型
    /// </summary>
    public class CreditRepaymentPrintModel : BasePrintModel
    {
        [TicketItemParam(10100, "票据名称", "基础信息", TicketCellType.Title, "挂账还款单", "")]
        [TicketItemStyle(0, 0, 2, 1, 0, 1)]
        public string TicketName { get; set; }

        [TicketItemParam(10200, "门店名称", "基础信息", TicketCellType.Value, "", "门店")]
        public string OrgName { get; set; }

        [TicketItemParam(10300, "单号", "还款信息", TicketCellType.TitleValue, "单号：", "1234567890")]
        public string CreditNumber { get; set; }

        [TicketItemParam(10400, "支付方式", "还款信息", TicketCellType.TitleValue, "支付方式：", "支付宝")]
        public string PaymentPatternName { get; set; }

        [TicketItemParam(10500, "还款明细", "还款信息", TicketCellType.Custom, "", "")]
        public CreditRepaymentDetailPrintModel RepaymentDetail { get; set; }

        /// <summary>
        /// Forwards get and set to the base OperatorName; SetPrintModelData does not copy it.
        /// </summary>
        [TicketItemParam(30100, "操作员", "底部信息", TicketCellType.TitleValue, "操作员：", "张三")]
        public new string OperatorName { get => base.OperatorName; set => base.OperatorName = value; }

        [TicketItemParam(30200, "打印时间", "底部信息", TicketCellType.TitleValue, "打印时间：", "2025-08-20 18:50:33")]
        public new string PrintTime => base.PrintTime;

        [TicketItemParam(30300, "自定义文本", "底部信息", TicketCellType.Title, "自定义文本：", "")]
        public string CustomText { get; set; }

        /// <summary>
        /// Stored on this class rather than forwarded to the base, unlike OperatorName and
        /// PrintTime; it is filled only by copying from PrintData.
        /// </summary>
        [TicketItemParam(30400, "交易时间", "底部信息", TicketCellType.TitleValue, "交易时间：", "2025-08-20 18:50:33")]
        public string RepaymentTime { get; set; }


        public override void SetPrintModelData()
        {
            // A null PrintData, or one of another type, fails this match and lands in the
            // exception branch. TicketName and CustomText are never copied.
            if (PrintData is CreditRepaymentPrintModel printData)
            {
                OrgName = printData.OrgName;
                CreditNumber = printData.CreditNumber;
                PaymentPatternName = printData.PaymentPatternName;
                // Assigns the same detail object, so both models refer to one instance.
                RepaymentDetail = printData.RepaymentDetail;
                RepaymentTime = printData.RepaymentTime;
            }
            else
            {
                throw new Exception("挂账还款凭证打印对象异常");
            }
        }

        /// <summary>
        /// All amounts are strings, so any rounding or currency formatting must happen before they
        /// are set.
        /// </summary>
        public class CreditRepaymentDetailPrintModel
        {
            /// <summary>
            /// 客户姓名
            /// </summary>
            public string CustomerName { get; set; }

            /// <summary>
            /// 还款金额
            /// </summary>
            public string RepaymentAmount { get; set; }

            /// <summary>
            /// 折扣金额
            /// </summary>
            public string DiscountAmount { get; set; }

            /// <summary>
            /// 实收金额
            /// </summary>
            public string ActualAmount { get; set; }

            /// <summary>
            /// 剩余金额
            /// </summary>
            public string RemainAmount { get; set; }
        }

    }
}
