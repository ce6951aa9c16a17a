/*
 * Holds one row of the cross_remind_message table as a serializable object. Each property is tied
 * by a TableMapping attribute to a column, and the class has no logic of its own.
 */
using System;
using Evt.Framework.Common;
using Evt.Framework.DataAccess;

namespace DALLALIN.RMS.DTO.DataModel
{
	/// <summary>
	/// 跨屏提醒消息表
	/// </summary>
	[Serializable()]
	[TableMapping(TableName = "cross_remind_message")]
	public class CrossRemindMessageInfo : Model
	{
		/// <summary>
		/// The parameterless constructor leaves every property at its default until a mapper or
		/// caller fills it: 0 for the int columns and null for MessageText.
		/// </summary>
		public CrossRemindMessageInfo ()
		{
		}
		
		/// <summary>
		/// 主鍵ID
		/// </summary>
		[TableMapping(FieldName = "id", PrimaryKey = true)]
		public int Id { get; set; }
		
		/// <summary>
		/// 主題數據類型:類型1外卖配送、
		/// </summary>
		[TableMapping(FieldName = "message_data_type")]
		public int MessageDataType { get; set; }
		
		/// <summary>
		/// 主題數據ID,根據類型不同主題數據內容不一樣
		/// </summary>
		[TableMapping(FieldName = "message_data_id")]
		public int MessageDataId { get; set; }
		
		/// <summary>
		/// 消息內容，可以是大部分內容，需要GZ壓縮
		/// </summary>
		[TableMapping(FieldName = "message_text")]
		public string MessageText { get; set; }
		
		/// <summary>
		/// 是否需要播放語音
		/// </summary>
		[TableMapping(FieldName = "is_play_voice")]
		public int IsPlayVoice { get; set; }
		
		/// <summary>
		/// CreatedOn has no summary; if it is never assigned it stays default(DateTime), which is
		/// DateTime.MinValue.
		/// </summary>
		[TableMapping(FieldName = "created_on")]
		public DateTime CreatedOn { get; set; }
		
	}
}
