using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 客户等级
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_customer_grade")]
    public class BiCustomerGradeInfo : Model
    {

        /// <summary>
        /// customer_grade_id
        /// </summary>		
        [TableMapping(FieldName = "customer_grade_id", PrimaryKey = true)]
        public uint CustomerGradeId { get; set; }

        /// <summary>
        /// grade_serial
        /// </summary>		
        [TableMapping(FieldName = "grade_serial")]
        public string GradeSerial { get; set; }

        /// <summary>
        /// grade_name
        /// </summary>		
        [TableMapping(FieldName = "grade_name")]
        public string GradeName { get; set; }

        /// <summary>
        /// mnemonic_code
        /// </summary>		
        [TableMapping(FieldName = "mnemonic_code")]
        public string MnemonicCode { get; set; }

        /// <summary>
        /// is_credit
        /// </summary>		
        [TableMapping(FieldName = "is_credit")]
        public sbyte IsCredit { get; set; }

        /// <summary>
        /// day_quota
        /// </summary>		
        [TableMapping(FieldName = "day_quota")]
        public decimal DayQuota { get; set; }

        /// <summary>
        /// total_quota
        /// </summary>		
        [TableMapping(FieldName = "total_quota")]
        public decimal TotalQuota { get; set; }

        /// <summary>
        /// repay_period
        /// </summary>		
        [TableMapping(FieldName = "repay_period")]
        public Int16 RepayPeriod { get; set; }

        /// <summary>
        /// warn_quota
        /// </summary>		
        [TableMapping(FieldName = "warn_quota")]
        public decimal WarnQuota { get; set; }

        /// <summary>
        /// created_org
        /// </summary>		
        [TableMapping(FieldName = "created_org")]
        public uint CreatedOrg { get; set; }

        /// <summary>
        /// created_by
        /// </summary>		
        [TableMapping(FieldName = "created_by")]
        public uint CreatedBy { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// modified_by
        /// </summary>		
        [TableMapping(FieldName = "modified_by")]
        public uint ModifiedBy { get; set; }

        /// <summary>
        /// modified_on
        /// </summary>		
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public sbyte StatusCode { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
    }
}
