using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// Detail row of a dish strategy, linked through StrategyId; DataType says what DataId names. Copied by name onto EmDishStrategyDtlInfo.
    /// </summary>
    public class SyncEmDishStrategyDtlDataModel
    {
        public long Id { get; set; }
        public long StrategyId { get; set; }
        public int DataId { get; set; }
        public int DataType { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
    }
}
