/*
 * Represents an online-bank payment line. After the base checks, it throws only when the pattern
 * is not BankCard and the third-party type equals UnionPay, and accepts every other combination.
 */
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;


namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class OnlineBankPaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.BankCard
                && PatternInfo.ThirdPaymentType ==
                (int)ThirdPaymentType.UnionPay)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
