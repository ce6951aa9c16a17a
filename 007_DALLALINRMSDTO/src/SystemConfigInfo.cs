using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO
{
    /// <summary>
    /// system_config表的实体类：一个键值对（注册信息、门店编码、版本标志等）
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "system_config")]
    public class SystemConfigInfo : Model
    {
        /// <summary>
        /// 配置键
        /// </summary>
        [TableMapping(FieldName = "key", PrimaryKey = true)]
        public string Key { get; set; }

        /// <summary>
        /// 配置值
        /// </summary>
        [TableMapping(FieldName = "value")]
        public string Value { get; set; }
    }
}
