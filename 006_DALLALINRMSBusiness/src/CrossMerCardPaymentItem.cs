/*
 * Represents a cross-merchant member-card payment that reuses MemberCardPaymentItem's restore and
 * record building. Its Validate replaces the inherited one and throws only when the pattern is not
 * ThirdPlatFormPay and the type is not CrossMemberPay.
 */
using DALLALIN.RMS.BusinessLogicCommon.Models;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business
{
    [Serializable]
    public class CrossMerCardPaymentItem : MemberCardPaymentItem
    {

        public override void Validate()
        {
            if (PatternType != PaymentPatternType.ThirdPlatFormPay &&
                PatternInfo.ThirdPaymentType != (int)ThirdPaymentType.CrossMemberPay)
            {
                throw new BusinessException("付款错误！");
            }
        }
    }
}
