using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// Master row of an electronic-menu dish strategy; copied by name onto EmDishStrategyInfo.
    /// </summary>
    public class SyncEmDishStrategyDataModel
    {
        public long StrategyId { get; set; }
        public string StrategyName { get; set; }
        public int IsEnable { get; set; }
        public int IsAllFloor { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
    }
}
