using System;
using System.Collections.Generic;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.SMS
{
    /// <summary>
    /// sms_send_box表的实体类：一次短信发送
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "sms_send_box")]
    public class SmsSendBoxInfo : Model
    {
        /// <summary>
        /// 发件箱ID
        /// </summary>
        [TableMapping(FieldName = "send_box_id", PrimaryKey = true)]
        public int SendBoxId { get; set; }

        /// <summary>
        /// 收件人（手机号，多个以逗号分隔）
        /// </summary>
        [TableMapping(FieldName = "recipient")]
        public string Recipient { get; set; }

        /// <summary>
        /// 发送内容
        /// </summary>
        [TableMapping(FieldName = "send_content")]
        public string SendContent { get; set; }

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
        /// 状态 1有效
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
