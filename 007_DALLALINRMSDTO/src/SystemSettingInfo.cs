/*
 * Maps one row of the system_setting table onto a Model through TableMapping attributes, with
 * setting_id as the primary key. Key and value are both strings, so callers parse the value
 * themselves.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using System;

namespace DALLALIN.RMS.DTO
{
    [Serializable]
    [TableMapping(TableName = "system_setting")]
    public class SystemSettingInfo : Model
    {
        /// <summary>
        /// 自动数识别
        /// </summary>
        [TableMapping(FieldName = "setting_id", PrimaryKey = true)]
        public int SettingId { get; set; }
        /// <summary>
        /// 键名
        /// </summary>
        [TableMapping(FieldName = "setting_key")]
        public string SettingKey { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        [TableMapping(FieldName = "setting_value")]
        public string SettingValue { get; set; }
    }
}
