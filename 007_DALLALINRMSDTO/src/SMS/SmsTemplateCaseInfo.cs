/*
 * Maps one row of sms_template_case to an object through the framework's TableMapping attributes,
 * with template_case_id as the primary key. Five properties are bound to columns. The last five
 * carry no attribute, so they are not tied to this table's columns and only hold values put there
 * by whatever query reads the linked type record. FieldsConst repeats the bound column names as
 * constants.
 */
using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// sms_template_case表的实体类：短信模板
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sms_template_case")]
    public class SmsTemplateCaseInfo : Model
    {
        /// <summary>
        /// 列名
        /// </summary>
        public static class FieldsConst
        {
            /// <summary>
            /// Each constant equals the FieldName in the matching TableMapping attribute, so
            /// renaming a column means changing both; the unbound properties have no constant here.
            /// </summary>
            public const string TemplateCaseId = "template_case_id";
            public const string TemplateCaseSerial = "template_case_serial";
            public const string TemplateCaseContent = "template_case_content";
            public const string TypeId = "type_id";
            public const string StatusCode = "status_code";
        }
        /// <summary>
        /// 模板ID
        /// </summary>
        [TableMapping(FieldName = "template_case_id", PrimaryKey = true)]
        public int TemplateCaseId { get; set; }

        /// <summary>
        /// 模板编码
        /// </summary>
        [TableMapping(FieldName = "template_case_serial")]
        public string TemplateCaseSerial { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        [TableMapping(FieldName = "template_case_content")]
        public string TemplateCaseContent { get; set; }

        /// <summary>
        /// 短信类型ID
        /// </summary>
        [TableMapping(FieldName = "type_id")]
        public int TypeId { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// 短信类型名称（关联sms_relation_type）
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 短信类型编码（关联sms_relation_type）
        /// </summary>
        public string TypeSerial { get; set; }

        /// <summary>
        /// 类型分类（关联sms_relation_type）
        /// </summary>
        public int TypeCategory { get; set; }

        /// <summary>
        /// 短信类型（关联sms_relation_type）
        /// </summary>
        public int SmsType { get; set; }

        /// <summary>
        /// 是否启用（关联sms_relation_type）
        /// </summary>
        public int IsEnable { get; set; }
    }
}
