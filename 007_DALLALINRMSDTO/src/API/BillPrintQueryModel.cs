
/*
 * Names a consumption and a bill to print, with an integer bill type and a MergeTablePrtType mode.
 */
namespace DALLALIN.RMS.DTO.API
{
    /// <summary>
    /// BaseModel adds only a parameterless constructor, so all data is declared here.
    /// </summary>
    public class BillPrintQueryModel : BaseModel
    {
        public long ConsumptionId { get; set; }
        public long BillId { get; set; }
        /// <summary>
        /// 账单类型
        /// </summary>
        public int BillType { get; set; }
        /// <summary>
        /// 账单对账类型
        /// </summary>
        public MergeTablePrtType MergeType { get; set; }
    }
}
