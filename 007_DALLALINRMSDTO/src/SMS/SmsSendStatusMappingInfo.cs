using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// sms_send_status_mapping表的实体类：一次发送里每个收件人的发送状态
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sms_send_status_mapping")]
    public class SmsSendStatusMappingInfo : Model
    {
        /// <summary>
        /// 映射ID
        /// </summary>
        [TableMapping(FieldName = "mapping_id", PrimaryKey = true)]
        public int MappingId { get; set; }

        /// <summary>
        /// 发件箱ID
        /// </summary>
        [TableMapping(FieldName = "send_box_id")]
        public int SendBoxId { get; set; }

        /// <summary>
        /// 收件人手机号
        /// </summary>
        [TableMapping(FieldName = "recipient")]
        public string Recipient { get; set; }

        /// <summary>
        /// 发送内容
        /// </summary>
        [TableMapping(FieldName = "send_content")]
        public string SendContent { get; set; }

        /// <summary>
        /// 发送状态(SmsSendStatus)
        /// </summary>
        [TableMapping(FieldName = "send_status")]
        public int SendStatus { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        [TableMapping(FieldName = "send_time")]
        public DateTime SendTime { get; set; }

        /// <summary>
        /// 计费条数
        /// </summary>
        [TableMapping(FieldName = "sms_num")]
        public int SmsNum { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [TableMapping(FieldName = "remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
