/*
 * Builds the payment object for a recharge from its payment pattern's type code: 1 gives
 * RechargeAlipayPay, 2 gives RechargeWxPay and 12 gives RechargeUnionPay. Any other code throws.
 * The new object is filled with the stored pay record for the recharge, the type, the pattern and
 * the recharge itself. Because each call reloads the record, DisposeResult sees the current
 * database state on every round.
 */
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 微信,支付宝工厂类
    /// </summary>
    public class RechargeWxAndAlipayPayFactory
    {
        /// <summary>
        /// 根据选择的支付方式创建对应的支对实例
        /// </summary>
        /// <param name="recharge"></param>
        /// <returns></returns>
        public static RechargeWxAndAlipayAbstractPay CreatOnlinePay(Recharge recharge)
        {
            RechargeWxAndAlipayAbstractPay onlinePay;
            if (recharge.PaymentPattern.ThirdPaymentType == 1)
            {
                onlinePay = new RechargeAlipayPay();
            }
            else if (recharge.PaymentPattern.ThirdPaymentType == 2)
            {
                onlinePay = new RechargeWxPay();
            }
            else if (recharge.PaymentPattern.ThirdPaymentType == 12)
            {
                onlinePay = new RechargeUnionPay();
            }
            else
            {
                throw new Exception("不支付的付款");
            }
            // May hold whatever GetByRechargeId returns when no record exists yet.
            // AddOnlinePayInfo needs it to be null, since it throws when a record is already set.
            var currentPayInfo = DALLALIN.RMS.Business.MemRechargeOnlinePayBiz.Instance.GetByRechargeId(recharge.RechargeInfo.MemRechargeRecordId);
            onlinePay.CurrentPayInfo = currentPayInfo;
            // The same numeric code is cast to ThirdPaymentType, which drives BarcodePayType.
            onlinePay.PayType = (DTO.ThirdPaymentType)recharge.PaymentPattern.ThirdPaymentType;
            onlinePay.PaymentPattern = recharge.PaymentPattern;
            onlinePay.RechargeData = recharge;
            return onlinePay;
        }
    }
}
