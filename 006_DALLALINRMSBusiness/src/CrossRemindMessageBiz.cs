/*
 * Records reminder messages for broadcast and lets callers poll, mark and purge them. AddMessage
 * writes to cross_remind_message for POS and, when KDS is enabled, writes a fuller copy to
 * kds_cross_remind_message. GetMessage returns the newest recent rows, SetPlayVoice flags rows
 * whose voice was played, and DelMessage removes rows older than one day.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
	/// <summary>
	/// 中转提醒消息处理
	/// </summary>
	public class CrossRemindMessageBiz : BaseBiz
	{
		private static CrossRemindMessageBiz _instance;

		public static CrossRemindMessageBiz Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (obj)
					{
						if (_instance == null)
						{
							_instance = new CrossRemindMessageBiz();
						}
					}
				}
				return _instance;
			}
		}

		private CrossRemindMessageBiz()
		{
		}

		private static readonly object obj = new object();

		/// <summary>
		/// 写库用于提醒消息播报
		/// 决定发送给POS端还是KDS
		/// </summary>
		/// <param name="messageDataType"></param>
		/// <param name="messageDataId"></param>
		/// <param name="messageText"></param>
		public void AddMessage(CrossRemindMessageDataType messageDataType, long messageDataId, string messageText, string messageTitle, long orderId, long orderDishId, CrossMsgType crossMsgType, string messageData)
		{
			var sql = $@"INSERT INTO `cross_remind_message` (`message_data_type`,`message_data_id`,`message_text`,`created_on`) 
                        VALUES('{(int)messageDataType}','{messageDataId}','{MySqlHelper.EscapeString(messageText.Replace("[", ",").Replace("]", ","))}',NOW()) ;";

			// TakeUpDish messages skip the POS table and go only to the KDS table, if it is
			// enabled. Square brackets become commas only in the POS copy. The KDS copy keeps the
			// original text and adds the title, type, order ids and message data, with an id from
			// SnowFlakeUtil.GetId.
			if (crossMsgType != CrossMsgType.TakeUpDish)
			{
				DataManager.IData.ExecuteNonQuery(sql);
			}
			if (KdsCrossDishBiz.EnabledKds)
			{
				sql = $@"INSERT INTO `kds_cross_remind_message` (id,`message_data_type`,`message_data_id`,`message_text`,`created_on`,`message_title`,`msg_type`,`order_id`,`order_dish_id`,`message_data`) 
                        VALUES({SnowFlakeUtil.GetId()},'{(int)messageDataType}','{messageDataId}','{MySqlHelper.EscapeString(messageText)}',NOW(),'{MySqlHelper.EscapeString(messageTitle)}','{(int)crossMsgType}','{orderId}','{orderDishId}','{MySqlHelper.EscapeString(messageData)}');";

				DataManager.IData.ExecuteNonQuery(sql);
			}
		}

		public List<CrossRemindMessageInfo> GetMessage()
		{
			// Returns at most 5 messages from the last 10 minutes, highest id first.
			var sql = $@"SELECT * FROM cross_remind_message WHERE created_on>='{RMSDateTime.Now.AddMinutes(-10)}' ORDER BY id desc LIMIT 5;";
			var dt = DataManager.IData.ExecuteDataTable(sql);
			return GetRepository<CrossRemindMessageInfo>().ListModel(dt);
		}

		public void DelMessage()
		{
			var sql = $@"DELETE FROM cross_remind_message WHERE created_on<'{DateTime.Now.AddDays(-1)}'";
			DataManager.IData.ExecuteNonQuery(sql);
		}

		public void SetPlayVoice(List<int> ids)
		{
			// A null or empty list returns early, which also avoids building an empty IN ()
			// clause.
			if (ids == null || ids.Count <= 0)
				return;
			var sql = "Update cross_remind_message set is_play_voice=1 WHERE id IN(" + string.Join(",", ids) + ");";

			DALLALIN.RMS.Business.Infrastructure.DbUtil.DataManager.IData.ExecuteNonQuery(sql);
		}
	}
}
