/*
 * Payment account scenes where the hundreds digit is the platform (2 Windows POS, 3 Android POS)
 * and the units digit is the purpose (1 dine-in, 2 recharge).
 */
using System.ComponentModel;

namespace DALLALIN.RMS.DTO
{
   public enum PaymentAccountApplyScene
    {
        [Description("WindowPOS堂食支付")]
        WindowsPOSRestaurant = 201,

        [Description("WindowsPOS充值支付")]
        WindowsPOSRecharge = 202,

        [Description("AndroidPOS堂食支付")]
        AndroidPOSRestaurant = 301,

        [Description("AndroidPOS充值支付")]
        AndroidPOSRecharge = 302
    }
}
