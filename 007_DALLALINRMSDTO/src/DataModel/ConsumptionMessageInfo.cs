using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Row of consumption_message, holding one service request raised at a table, such as water or
    /// the bill, and who handled it.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_message")]
    public class ConsumptionMessageInfo : Model
    { 
        /// <summary>
        /// 服务消息ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "consumption_message_id")]
        public long ConsumptionMessageId { get; set; }
        /// <summary>
        /// 消费ID
        /// </summary>
        [TableMapping(FieldName = "order_id")]
        public long OrderId { get; set; }
        /// <summary>
        /// 消息类型:0.等我 1.没位置拼台 2.加水 3.加酒 4.买单 5.催菜 6.服务评价
        /// </summary>
        [TableMapping(FieldName = "message_type")]
        public int MessageType { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        [TableMapping(FieldName = "message_text")]
        public string MessageText { get; set; }
        /// <summary>
        /// 服务人员ID
        /// </summary>
        [TableMapping(FieldName = "service_user_id")]
        public int ServiceUserId { get; set; }
        /// <summary>
        /// 线上消息ID
        /// </summary>
        [TableMapping(FieldName = "online_message_id")]
        public int OnlineMessageId { get; set; }
        /// <summary>
        /// 服务时间
        /// </summary>
        [TableMapping(FieldName = "service_time")]
        public System.DateTime ServiceTime { get; set; }
        /// <summary>
        /// 呼出项设置ID
        /// </summary>
        [TableMapping(FieldName = "call_out_setting_id")]
        public int CallOutSettingId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [TableMapping(FieldName = "created_on")]
        public System.DateTime CreatedOn { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }
    }
}
