/*
 * Payment channels a bank payment was used with, numbered 1 to 8.
 */
namespace DALLALIN.RMS.DTO
{
    public enum BankPayUsedPaymentType
    {
        Bank = 1,
        WeiXin = 2,
        Alipay = 3,
        Baidui = 4,
        Jd = 5,
        Yfb = 6,
        Cash = 7,
        Other = 8
    }
}
