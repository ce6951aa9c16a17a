/*
 * Marks a bank payment as non-aggregated (0) or aggregated code (3).
 */
namespace DALLALIN.RMS.DTO
{
    public enum BankThirdPaymentType
    {
        NormalPay = 0, //非聚合
        Lakala = 3   //拉卡拉聚合码
    }
}
