/*
 * Represents a cash payment line. After the base checks, Validate throws a BusinessException for
 * any payment pattern other than Cash; everything else is inherited.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class CashPaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.Cash)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
