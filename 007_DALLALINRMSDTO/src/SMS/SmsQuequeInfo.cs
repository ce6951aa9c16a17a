/*
 * Maps one row of the sms_queque table through the framework's TableMapping attributes. Each
 * property is bound to the column named in its attribute, and queque_id serves as the primary key.
 * The class derives from the framework Model type like the other table-mapped classes.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// The table name appears only in this class attribute, while each column name is repeated on
    /// its own property. Renaming the table or a column means editing the matching attribute
    /// string. Serializable lets instances pass through .NET serialization.
    /// </summary>
    [Serializable, TableMapping(TableName = "sms_queque")]
    public class SmsQuequeInfo : Model
    {
        /// <summary>
        /// 队列ID
        /// </summary>
        [TableMapping(FieldName = "queque_id", PrimaryKey = true)]
        public int QuequeId { get; set; }
        /// <summary>
        /// 映射ID
        /// </summary>
        [TableMapping(FieldName = "mapping_id")]
        public int MappingId { get; set; }
        /// <summary>
        /// 收件人
        /// </summary>
        [TableMapping(FieldName = "recipient")]
        public string Recipient { get; set; }
        /// <summary>
        /// 发送内容
        /// </summary>
        [TableMapping(FieldName = "send_content")]
        public string SendContent { get; set; }
        /// <summary>
        /// 创建者标识
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// 状态码 
        /// 0-等待短信队列处理;1-已发送底层处理;2-等待重新发送;
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }


    }
}
