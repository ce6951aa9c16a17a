/*
 * Maps one row of the consumption_message_reader table, recording that one reader of a given type
 * code saw one consumption message, identified by its long id. Properties bind to columns by name,
 * the long reader id is the primary key, and a terminal code string names the terminal involved.
 */
using System;
using Evt.Framework.DataAccess;
using Evt.Framework.Common;

namespace DALLALIN.RMS.DTO.DataModel
{
    /// <summary>
    /// Serializable covers .NET runtime serialization only; column binding comes from the
    /// TableMapping attributes.
    /// </summary>
    [Serializable]
    [TableMapping(TableName = "consumption_message_reader")]
    public class ConsumptionMessageReaderInfo : Model
    { 
        /// <summary>
        /// 服务消息读者ID
        /// </summary>
        [TableMapping(PrimaryKey = true, FieldName = "consumption_message_reader_id")]
        public long ConsumptionMessageReaderId { get; set; }
        /// <summary>
        /// 服务消息ID
        /// </summary>
        [TableMapping(FieldName = "consumption_message_id")]
        public long ConsumptionMessageId { get; set; }
        /// <summary>
        /// 读者类型（服务人员或CFL终端）
        /// </summary>
        [TableMapping(FieldName = "reader_type")]
        public int ReaderType { get; set; }
        /// <summary>
        /// 终端编码
        /// </summary>
        [TableMapping(FieldName = "terminal_code")]
        public string TerminalCode { get; set; }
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
