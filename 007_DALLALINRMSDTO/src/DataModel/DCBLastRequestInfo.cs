/*
 * Holds the last request seen from one device as a serializable model for the dcb_request table,
 * with each stored property tagged with its column name. It also builds a one-line text form of
 * that request for display.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 设备最后请求
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "dcb_request")]
    public class DCBLastRequestInfo : Model
    {
        /// <summary>
        /// 编码
        /// </summary>
        [TableMapping(FieldName = "dcb_request_id", PrimaryKey = true)]
        public int DCBRequestId { get; set; }
        /// <summary>
        /// 设备编号
        /// </summary>
        [TableMapping(FieldName = "device_no")]
        public string DeviceNO { get; set; }
        /// <summary>
        /// 请求流水号
        /// </summary>
        [TableMapping(FieldName = "request_serial")]
        public string LastRequestSerial { get; set; }
        /// <summary>
        /// 请求时间
        /// </summary>
        [TableMapping(FieldName = "request_time")]
        public DateTime LastRequestTime { get; set; }
        /// <summary>
        /// 指令内容
        /// </summary>
        [TableMapping(FieldName = "command_text")]
        public string LastCommandText { get; set; }
        /// <summary>
        /// 是否正常
        /// </summary>
        [TableMapping(FieldName = "is_ok")]
        public int IsOK { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [TableMapping(FieldName = "created_by")]
        public int CreatedBy { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// 编辑人
        /// </summary>
        [TableMapping(FieldName = "modified_by")]
        public int ModifiedBy { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        [TableMapping(FieldName = "modified_on")]
        public DateTime ModifiedOn { get; set; }
        /// <summary>
        /// 获取显示的字符。
        /// </summary>
        public override string ToString()
        {
            // Joins device number, request time, command text and request serial with single
            // spaces, in that order. The time is printed down to milliseconds, so two requests in
            // the same second still read apart. A null string property adds nothing, but its
            // spaces stay, so a missing command shows as two spaces side by side. IsOK and the
            // creator and editor fields never appear in this text.
            return this.DeviceNO + " " + LastRequestTime.ToString("yyyy-MM-dd HH:mm:ss.fff")
                + " " + this.LastCommandText + " " + this.LastRequestSerial;
        }
    }
}
