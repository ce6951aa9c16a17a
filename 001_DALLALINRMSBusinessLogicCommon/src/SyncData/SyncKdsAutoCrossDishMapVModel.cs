using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// Dish or dish category crossed off automatically at a kitchen display stage; copied by name onto KdsAutoCrossDishMapInfo.
    /// </summary>
    public class SyncKdsAutoCrossDishMapVModel
    {
        public long Id { get; set; }
        public int CorssStage { get; set; }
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
