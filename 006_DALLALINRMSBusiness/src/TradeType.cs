/*
 * Two trade kinds, Pay and CancelPay, each with an EnumDescription text.
 */
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public enum TradeType
    {
        [EnumDescription("支付")]
        Pay,
        [EnumDescription("撤销支付")]
        CancelPay
    }
}
