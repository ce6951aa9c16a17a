/*
 * Pairs one deposit record with its payment-method records. DepositPayment starts as an empty
 * list, so callers can add payments without first checking for null.
 */
using System.Collections.Generic;

namespace DALLALIN.RMS.DTO
{
    public class ConsumptionDeposit
    {
        /// <summary>
        /// 充值表
        /// </summary>
        public DataModel.ConsumptionDepositInfo Deposit { get; set; }
        /// <summary>
        /// 充值支付方式表
        /// </summary>
        public List<DataModel.ConsumptionDepositPaymentInfo> DepositPayment { get; set; } = new List<DataModel.ConsumptionDepositPaymentInfo>();
    }
}
