using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;


namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 客户联系人信息
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "bi_customer_creditor")]
    public class BiCustomerCreditorInfo : Model
    {

        /// <summary>
        /// customer_creditor_id
        /// </summary>		
        [TableMapping(FieldName = "customer_creditor_id", PrimaryKey = true)]
        public uint CustomerCreditorId { get; set; }

        /// <summary>
        /// customer_id
        /// </summary>		
        [TableMapping(FieldName = "customer_id")]
        public uint CustomerId { get; set; }

        /// <summary>
        /// creditor_name
        /// </summary>		
        [TableMapping(FieldName = "creditor_name")]
        public string CreditorName { get; set; }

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
        public int StatusCode { get; set; }

        /// <summary>
        /// sync_status
        /// </summary>		
        [TableMapping(FieldName = "sync_status")]
        public sbyte SyncStatus { get; set; }
    }
}
