/*
 * Holds one plan record as plain auto-properties with no logic. Every field starts at its type
 * default (0, null or DateTime.MinValue) until a caller sets it.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncDishShowDataModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long PlanId { get; set; }
        public string PlanSerial { get; set; }
        public string PlanName { get; set; }
        /// <summary>
        /// IsSystem is an int rather than a bool, so nothing here limits it to 0 or 1.
        /// </summary>
        public int IsSystem { get; set; }
        public int CreatedSource { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
