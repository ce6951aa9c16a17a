/*
 * Represents a JdTakeout payment line. After the base checks, it throws only when the pattern is
 * not ThirdPlatFormPay and the third-party type is not JdTakeoutPay, so either match passes.
 */
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class JdTakeoutPaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.ThirdPlatFormPay
                && PatternInfo.ThirdPaymentType !=
                (int)ThirdPaymentType.JdTakeoutPay)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
