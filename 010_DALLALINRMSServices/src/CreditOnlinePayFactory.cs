/*
 * Creates the payment subclass that matches a payment pattern's ThirdPaymentType and sets the
 * pattern and credit record that AddOnlinePayInfo needs.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using System;

namespace DALLALIN.RMS.Services
{
    /// <summary>
    /// 第三方支付工厂类
    /// </summary>
    public class CreditOnlinePayFactory
    {
        /// <summary>
        /// 创建第三方支付实例
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static CreditOnlineAbstractPay CreatOnlinePay(MemCreditPayRecordInfo info, PaymentPatternInfo paymentInfo)
        {
            CreditOnlineAbstractPay instance = null;
            // Codes 1, 2 and 12 select the Alipay, WeChat and UnionPay classes. Each one's PayType
            // is set to match, because the queries and the stored platform code depend on it.
            if (paymentInfo.ThirdPaymentType == 1)
            {
                instance = new CreditAlipayPay();
                instance.PayType = BarcodePayType.AliBarcodePay;
            }
            else if (paymentInfo.ThirdPaymentType == 2)
            {
                instance = new CreditWxPay();
                instance.PayType = BarcodePayType.WxBarcodePay;

            }
            else if (paymentInfo.ThirdPaymentType == 12)
            {
                instance = new CreditUnionPay();
                instance.PayType = BarcodePayType.UnionPayBarcodePay;
            }
            else
            {
                // Any other code raises a plain Exception, so no payment object is created.
                throw new Exception("不支付的付款");
            }
            // Must be set before BeginOnlinePay, because AddOnlinePayInfo reads both values.
            instance.PaymentPattern = paymentInfo;
            instance.CreditRecordInfo = info;
            return instance;
        }
    }
}
