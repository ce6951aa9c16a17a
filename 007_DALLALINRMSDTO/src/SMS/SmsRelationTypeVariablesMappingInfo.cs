using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// 短信类型与变量的内置对应：CategoryId为1时ParentId是模板类型、Id是变量组类型；为2时ParentId是变量组类型、Id是变量ID
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sms_relation_type_variables_mapping")]
    public class SmsRelationTypeVariablesMappingInfo : Model
    {
        /// <summary>
        /// 对应的变量组类型或变量ID
        /// </summary>
        [TableMapping(FieldName = "id")]
        public int Id { get; set; }

        /// <summary>
        /// 上级（模板类型或变量组类型）
        /// </summary>
        [TableMapping(FieldName = "parent_id")]
        public int ParentId { get; set; }

        /// <summary>
        /// 对应分类
        /// </summary>
        [TableMapping(FieldName = "category_id")]
        public int CategoryId { get; set; }

        /// <summary>
        /// 短信类型ID
        /// </summary>
        [TableMapping(FieldName = "type_id")]
        public int TypeId { get; set; }

        /// <summary>
        /// 变量ID
        /// </summary>
        [TableMapping(FieldName = "variables_id")]
        public int VariablesId { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public int SortIndex { get; set; }

        /// <summary>
        /// 状态（1正常）
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
