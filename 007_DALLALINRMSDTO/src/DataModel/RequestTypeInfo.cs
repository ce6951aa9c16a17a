using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// request_type表的实体类：做法分类
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "request_type")]
    public class RequestTypeInfo : Model
    {
        /// <summary>
        /// 做法分类ID
        /// </summary>
        [TableMapping(FieldName = "request_type_id", PrimaryKey = true)]
        public int RequestTypeId { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        [TableMapping(FieldName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// 允许多选
        /// </summary>
        [TableMapping(FieldName = "allow_multiple_select")]
        public int AllowMultipleSelect { get; set; }

        /// <summary>
        /// 必选项
        /// </summary>
        [TableMapping(FieldName = "is_must_choice")]
        public int IsMustChoice { get; set; }

        /// <summary>
        /// 必选数量
        /// </summary>
        [TableMapping(FieldName = "must_choice_num")]
        public int MustChoiceNum { get; set; }

        /// <summary>
        /// 排序码
        /// </summary>
        [TableMapping(FieldName = "sort_index")]
        public decimal SortIndex { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
