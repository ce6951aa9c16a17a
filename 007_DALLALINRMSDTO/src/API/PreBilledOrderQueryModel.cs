
namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// 账单预结账
    /// </summary>
    public class PreBilledOrderQueryModel
    {
        /// <summary>
        /// Consumption being pre-settled.
        /// </summary>
        public long ConsumptionId { get; set; }
        /// <summary>
        /// Bill inside that consumption.
        /// </summary>
        public long BillId { get; set; }
        /// <summary>
        /// 预结账数据类型
        /// </summary>
        public MergeTablePrtType MergeType { get; set; }
        /// <summary>
        /// 预结账的账单类型
        /// </summary>
        public int PreBilledOrderType { get; set; }
    }
}
