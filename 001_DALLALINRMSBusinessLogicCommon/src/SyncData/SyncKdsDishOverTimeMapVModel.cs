/*
 * Holds one dish-and-spec row with three OverTime decimals plus audit fields; the class has no
 * logic.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncKdsDishOverTimeMapVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long DishId { get; set; }
        public long SpecId { get; set; }
        /// <summary>
        /// OverTime1 to OverTime3 are independent decimals; nothing here requires them to rise in
        /// order or be positive.
        /// </summary>
        public decimal OverTime1 { get; set; }
        public decimal OverTime2 { get; set; }
        public decimal OverTime3 { get; set; }
        public long CreatedOrg { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int StatusCode { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
