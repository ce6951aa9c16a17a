/*
 * Maps one row of the sms_relation_type table, which describes an SMS type record. The record
 * holds a serial, a name, an SMS type, a category, an enable flag, a sort index and a status code.
 * The TableMapping attributes bind each property to its column, with type_id as the primary key.
 * The nested FieldsConst class exposes some column names as constants.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;
using DALLALIN.RMS.DTO;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// The table name is given only here. Serializable lets instances pass through .NET
    /// serialization.
    /// </summary>
    [Serializable, TableMapping(TableName = "sms_relation_type")]
    public class SmsRelationTypeInfo : Model
    {
        /// <summary>
        /// 列名
        /// </summary>
        public static class FieldsConst
        {
            /// <summary>
            /// These constants copy the column names of five mapped properties; sms_type, is_enable
            /// and sort_index have none. Each string must stay equal to the matching FieldName
            /// below.
            /// </summary>
            public const string TypeId = "type_id";
            public const string TypeSerial = "type_serial";
            public const string TypeName = "type_name";
            public const string TypeCategory = "type_category";
            public const string StatusCode = "status_code";
        }

        /// <summary>
        /// 主键,类型ID 
        /// </summary>
        [TableMapping(FieldName = "type_id", PrimaryKey = true)]
        public int TypeId { get; set; }
        /// <summary>
        /// 类型编码 
        /// </summary>
        [TableMapping(FieldName = "type_serial")]
        public string TypeSerial { get; set; }
        /// <summary>
        /// 类型名称 
        /// </summary>
        [TableMapping(FieldName = "type_name")]
        public string TypeName { get; set; }
        /// <summary>
        /// 短信类型 
        /// </summary>
        [TableMapping(FieldName = "sms_type")]
        public int SmsType { get; set; }
        /// <summary>
        /// 类型类别
        /// 0-无 1-预定 2-充值 3-消费 4-积分 5-挂账
        /// </summary>
        [TableMapping(FieldName = "type_category")]
        public int TypeCategory { get; set; }
        /// <summary>
        /// 是否启用
        /// </summary>
        [TableMapping(FieldName = "is_enable")]
        public int IsEnable { get; set; }
        /// <summary>
        /// 排序索引号
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }
        /// <summary>
        /// 状态码
        /// 0-初始；1-正常；
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
