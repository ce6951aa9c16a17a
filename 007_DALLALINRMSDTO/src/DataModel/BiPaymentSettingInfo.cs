/*
 * Maps one row of the bi_payment_setting table to a serializable object, binding each property to
 * its column by name and flagging payment_setting_id as the primary key. A row ties a payment
 * pattern id to an application id and secret plus a free-text remark, with audit and status
 * columns. Unlike the neighbouring mapping classes, it has no sync_status column.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    [Serializable]
    [TableMapping(TableName = "bi_payment_setting")]
    public class BiPaymentSettingInfo : Model
    { 
        [TableMapping(PrimaryKey = true, FieldName = "payment_setting_id")]
        public int PaymentSettingId { get; set; }


        [TableMapping(FieldName = "payment_pattern_id")]
        public int PaymentPatternId { get; set; }


        /// <summary>
        /// AppId and AppSecret are plain strings, and the class applies no length or format check
        /// to either.
        /// </summary>
        [TableMapping(FieldName = "app_id")]
        public string AppId { get; set; }


        [TableMapping(FieldName = "app_secret")]
        public string AppSecret { get; set; }


        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }


        [TableMapping(FieldName = "created_org")]
        public int CreatedOrg { get; set; }


        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }


        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }


        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }


        [TableMapping(FieldName = "modified_on")]
        public System.DateTime ModifiedOn { get; set; }


        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
