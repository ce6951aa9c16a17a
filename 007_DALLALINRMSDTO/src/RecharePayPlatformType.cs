/*
 * Recharge payment platforms; codes jump from 3 straight to 12 for UnionPay.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 充值支付平台类别
    /// </summary>
   public enum RecharePayPlatformType
    {
        Alipay = 1,
        Wxpay = 2,
        LklPay = 3,
        UnionPay =12
    }
}
