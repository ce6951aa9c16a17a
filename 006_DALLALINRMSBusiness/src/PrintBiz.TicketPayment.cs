using System.Collections.Generic;
using System.Linq;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.Business
{
    public partial class PrintBiz
    {
        /// <summary>
        /// 处理结账单数据源中的票券支付：票券付款的合计记为折抵券兑换金额（TicketExchangeNum）
        /// </summary>
        /// <param name="source">结账单数据源，为空时不处理</param>
        public void SetCashDataSourceTicketPayment(ref CashDataSource source)
        {
            if (source == null)
            {
                return;
            }
            // The pre-bill list is used when the settled list is empty, so a pre-bill shows the
            // tickets it is going to use.
            List<PaymentPatternPrt> payments = source.ListPaymentPattern != null && source.ListPaymentPattern.Count > 0
                ? source.ListPaymentPattern
                : source.ListPreparePaymentPattern;
            if (payments == null)
            {
                source.TicketExchangeNum = 0M;
                return;
            }
            source.TicketExchangeNum = payments.Where(o => o.PaymentPatternType == PaymentPatternType.Voucher).Sum(o => o.PaymentTypeRMBMoney);
        }
    }
}
