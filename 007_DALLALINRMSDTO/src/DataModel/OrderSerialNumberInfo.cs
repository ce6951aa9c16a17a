using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// order_serial_number表的实体类：按类型和营业日的单号流水
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "order_serial_number")]
    public class OrderSerialNumberInfo : Model
    {
        /// <summary>
        /// 主键
        /// </summary>
        [TableMapping(FieldName = "order_serial_number_id", PrimaryKey = true)]
        public int OrderSerialNumberId { get; set; }

        /// <summary>
        /// 单号类型(SerialNumberType)
        /// </summary>
        [TableMapping(FieldName = "serial_number_type")]
        public int SerialNumberType { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        [TableMapping(FieldName = "serial_date")]
        public DateTime SerialDate { get; set; }

        /// <summary>
        /// 单号前缀
        /// </summary>
        [TableMapping(FieldName = "serial_number_prefix")]
        public string SerialNumberPrefix { get; set; }

        /// <summary>
        /// 当日最后流水号
        /// </summary>
        [TableMapping(FieldName = "last_serial")]
        public int LastSerial { get; set; }

        /// <summary>
        /// 当日最后流水号（单号后缀）
        /// </summary>
        [TableMapping(FieldName = "last_serial_char")]
        public string LastSerialChar { get; set; }
    }
}
