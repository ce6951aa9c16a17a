using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// 电子小票队列表,代表数据库表数据记录的实体类
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "upload_message_queue")]
    public class UploadMessageQueueInfo : Model
    {

        /// <summary>
        /// upload_message_queue_id
        /// </summary>		
        [TableMapping(FieldName = "upload_message_queue_id", PrimaryKey = true)]
        public Int64 UploadMessageQueueId { get; set; }

        /// <summary>
        /// message_text
        /// </summary>		
        [TableMapping(FieldName = "message_text")]
        public string MessageText { get; set; }

        /// <summary>
        /// dish_num
        /// </summary>		
        [TableMapping(FieldName = "dish_num")]
        public decimal DishNum { get; set; }

        /// <summary>
        /// dish_amount
        /// </summary>		
        [TableMapping(FieldName = "dish_amount")]
        public decimal DishAmount { get; set; }

        /// <summary>
        /// order_id
        /// </summary>		
        [TableMapping(FieldName = "order_id")]
        public Int64 OrderId { get; set; }

        /// <summary>
        /// message_type
        /// </summary>		
        [TableMapping(FieldName = "message_type")]
        public int MessageType { get; set; }

        /// <summary>
        /// created_on
        /// </summary>		
        [TableMapping(FieldName = "created_on")]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// status_code
        /// </summary>		
        [TableMapping(FieldName = "status_code")]
        public int StatusCode { get; set; }

        /// <summary>
        /// message_status
        /// </summary>		
        [TableMapping(FieldName = "message_status")]
        public int MessageStatus { get; set; }
    }
}
