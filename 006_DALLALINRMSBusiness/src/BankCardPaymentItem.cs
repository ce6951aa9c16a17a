/*
 * Represents a bank-card payment line. Its check throws only when the pattern is not BankCard and
 * the third-party type is not UnionPay, so matching either one passes.
 */
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;


namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class BankCardPaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.BankCard
                && PatternInfo.ThirdPaymentType !=
                (int)ThirdPaymentType.UnionPay)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
