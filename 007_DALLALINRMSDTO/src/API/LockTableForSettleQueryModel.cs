/*
 * Carries one 64-bit whole-order ID and nothing else.
 */
namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 整单结账，锁定合并订单
    /// </summary>
    public class LockTableForSettleQueryModel
    {
        public long WholeOrderId { get; set; }
    }
}
