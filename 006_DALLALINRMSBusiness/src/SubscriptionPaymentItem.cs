/*
 * Represents a payment line of the Subscription pattern. After the base checks, Validate throws a
 * BusinessException for any other pattern; the rest is inherited.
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
    public class SubscriptionPaymentItem : BasePaymentItem
    {
        public override void Validate()
        {
            base.Validate();
            if (PatternType != PaymentPatternType.Subscription)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
