/*
 * Represents a UnionPay payment line. It accepts only the ThirdPlatFormPay pattern combined with
 * the UnionPay third-party type, carries a transaction number, and on restore copies PaymentId
 * from the stored payment before the base restore runs.
 */
using DALLALIN.RMS.DTO;
using Garlavex.Framework.Common;
using Garlavex.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 银商主扫
    /// </summary>
    [Serializable]
    public class UnionPayPaymentItem : BasePaymentItem
    {
        /// <summary>
        ///  交易号
        /// </summary>
        public string TransNo { get; set; }

        public override void Validate()
        {
            base.Validate();

            // Because of the ||, both conditions must hold: a UnionPay type under another pattern
            // throws, and so does a third-party pattern of any other type.
            if (PatternType != PaymentPatternType.ThirdPlatFormPay
                || PatternInfo.ThirdPaymentType !=
                (int)ThirdPaymentType.UnionPay)
            {
                throw new BusinessException("付款错误！");
            }
        }

        public override void RestoreFromPayment(DALLALIN.RMS.DTO.DataModel.ConsumptionPaymentInfo payment, DALLALIN.RMS.DTO.LoadROMDataType dataLoadType)
        {
            // FromEmpty calls the base single-argument restore directly, so the PaymentId copy in
            // this class's override is skipped on that path.
            if (dataLoadType == LoadROMDataType.FromEmpty)
            {
                base.RestoreFromPayment(payment);
            }
            else
            {
                this.LoadROMDataFromCache = false;
                // FromCache sets the flag to true. Any other non-empty load type leaves it false
                // before the virtual call below.
                if (dataLoadType == LoadROMDataType.FromCache)
                {
                    this.LoadROMDataFromCache = true;

                }
                RestoreFromPayment(payment);
            }
        }

        public override void RestoreFromPayment(DALLALIN.RMS.DTO.DataModel.ConsumptionPaymentInfo payment)
        {
            this.PaymentId = payment.PaymentId;
            base.RestoreFromPayment(payment);
        }
    }
}
