using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// sms_variables表的实体类：短信模板变量（中文名称与对应的参数属性名）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sms_variables")]
    public class SmsVariablesInfo : Model
    {
        /// <summary>
        /// 变量ID
        /// </summary>
        [TableMapping(FieldName = "variables_id", PrimaryKey = true)]
        public int VariablesId { get; set; }

        /// <summary>
        /// 变量名称
        /// </summary>
        [TableMapping(FieldName = "variables_name")]
        public string VariablesName { get; set; }

        /// <summary>
        /// 变量标识（参数属性名）
        /// </summary>
        [TableMapping(FieldName = "variables_flag_en")]
        public string VariablesFlagEn { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
