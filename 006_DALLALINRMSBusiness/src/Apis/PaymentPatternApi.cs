
/*
 * Saves payment accounts and payment codes in one batch by posting the request unchanged to
 * PaymentPattern.SavePaymentPattern and returning the resulting pattern records.
 */
namespace DALLALIN.RMS.Business.Apis
{
    public class PaymentPatternApi : BaseApi
    {
        /// <summary>
        /// 批量保存支付账号及款码
        /// </summary>
        public async Task<List<BiPaymentPatternInfo>> SavePaymentPattern(PaymentPatternParamModel request)
        {
            return await PostData<List<BiPaymentPatternInfo>>("PaymentPattern.SavePaymentPattern", request);
        }
    }
}
