/*
 * Holds one electronic-menu layout project as synced. Content, Snapshot, Size and Direction are
 * kept as plain strings with no parsing here, and Height and Width are plain integers. IsStop and
 * IsSystem are int flags copied as they arrive.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    /// <summary>
    /// One electronic-menu layout project; copied by name onto EmProjectInfo.
    /// </summary>
    public class SyncEmProjectVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Snapshot { get; set; }
        public string Content { get; set; }
        public string Size { get; set; }
        public string Direction { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public int IsStop { get; set; }
        public int IsSystem { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
    }
}
