/*
 * Represents a payment line of the Free pattern. After the base checks, Validate throws a
 * BusinessException for any other pattern; all other behavior is inherited.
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
    public class FreePaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.Free)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
