/*
 * Where a payment record came from: offline, or online automatically or manually.
 */
namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// 收款记录来源于
    /// </summary>
    public enum PaymentFromOnlineType
    {
        Offine = 0,
        OnlineAuto = 1,
        OnlineManual = 2,
    }
}
