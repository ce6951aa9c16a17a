using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// Seafood dish or dish category for the kitchen display (DataType 0 category, 1 dish); copied by name onto KdsSeafoodDishMapInfo.
    /// </summary>
    public class SyncKdsSeafoodDishMapVModel
    {
        public long Id { get; set; }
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
