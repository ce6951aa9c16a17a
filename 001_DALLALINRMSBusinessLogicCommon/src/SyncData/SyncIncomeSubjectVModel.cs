/*
 * Holds one income subject record with its serial, name, mnemonic code and audit fields, as
 * settable properties with no logic or validation.
 */
using System;

namespace DALLALIN.RMS.BusinessLogicCommon.SyncData
{
    public class SyncIncomeSubjectVModel
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        /// <summary>
        /// Id and IncomeSubjectId are separate longs; nothing here ties one to the other.
        /// </summary>
        public long IncomeSubjectId { get; set; }
        public string IncomeSubjectSerial { get; set; }
        public string IncomeSubjectName { get; set; }
        public string MnemonicCode { get; set; }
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
