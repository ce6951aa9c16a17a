/*
 * Manages voice_message rows and a per-terminal record of which messages have been played. Payment
 * messages are inserted with message_type 3 and the order ID as item_id. FindMessages returns each
 * due message that has no voice_message_player row for the given terminal, and SetPlayed adds that
 * row so the terminal doesn't get the message again. AutoClear deletes messages whose booking,
 * takeout or dining order has reached certain statuses, then removes player rows left without a
 * message. This class does not derive from BaseBiz and uses only raw SQL.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class VoiceMessageBiz
    {
        private static object obj = new object();

        private static VoiceMessageBiz _instance = null;

        private VoiceMessageBiz()
        { }

        public static VoiceMessageBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new VoiceMessageBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 创建付款语音消息
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="voiceMessageText"></param>
        public void CreatePaymentMessage(long orderId,string voiceMessageText="")
        {
            // message_type 3 is the type AutoClear later removes once the order is gone or has
            // order_status 99.
            string sql = "INSERT INTO `voice_message` ( `message_type`,`item_id`, `created_on`,message_text) VALUES('3','{0}',NOW(),'{1}');";
            // The text is escaped before it goes between quotes. The order ID is a long, so it is
            // placed directly.
            sql = string.Format(sql, orderId,MySql.Data.MySqlClient.MySqlHelper.EscapeString(voiceMessageText));

            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 清理消息
        /// </summary>
        public void AutoClear()
        {
            // Four statements run in one call. Types 1 and 4 are removed when their booking's
            // order_status is not 1. Type 2 is removed when the takeout's order_status is 3, 6, 8
            // or 9. Type 3 is removed when the order row is missing or has status 99, because
            // IFNULL turns a missing join into 99. The player cleanup runs last, so it also
            // catches rows for messages deleted just before.
            string sql = @"
#删除过期的预订提醒
DELETE FROM voice_message 
WHERE message_type IN(1,4) AND item_id IN
(
	SELECT ob.`ol_order_id` FROM `ol_book` ob 
	INNER JOIN `ol_online_order` o ON ob.`ol_order_id` = o.`ol_order_id`
	WHERE ob.order_status <> 1
);
#删除外卖单的提醒
DELETE FROM voice_message 
WHERE message_type=2 AND  item_id IN
(
	SELECT ot.`ol_order_id` FROM `ol_takeout` ot
	INNER JOIN `ol_online_order`  o ON ot.`ol_order_id` = o.`ol_order_id`
	WHERE ot.order_status IN(3,6,8,9)
);
#删除付款提醒
DELETE m.* FROM voice_message m
LEFT JOIN dining_order o ON m.`item_id` = o.`order_id`
WHERE m.`message_type` = 3 AND IFNULL(o.`order_status`,99)=99 ;

#删除提醒的数据
DELETE FROM voice_message_player WHERE voice_message_id NOT IN(SELECT voice_message_id FROM voice_message);
";
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 获取指定终端尚未保存播放状态的记录
        /// </summary>
        /// <returns></returns>
        public List<VoiceMessageViewModel> FindMessages(string terminalCode)
        {
            // The left join with IS NULL keeps only messages this terminal has not played. A
            // message qualifies if its business_time is the 1900-01-01 value or earlier than 25
            // hours from now. For example, at 10:00 a message due at 10:30 the next day qualifies,
            // but one due at 11:30 the next day does not.
            string sql = $@"
SELECT vm.voice_message_id,message_type,item_id,business_time,message_text FROM `voice_message` vm
LEFT JOIN `voice_message_player` mp ON vm.`voice_message_id` = mp.`voice_message_id` AND  mp.`terminal_code` = '{MySql.Data.MySqlClient.MySqlHelper.EscapeString(terminalCode)}'
WHERE (vm.business_time='1900-01-01 00:00:00' OR vm.business_time<'{RMSDateTime.Now.AddHours(25)}')
AND mp.`voice_message_id` IS NULL;";
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql);

            List<VoiceMessageViewModel> list = new List<VoiceMessageViewModel>();
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // Columns are read by position, so the SELECT list above must keep its order:
                    // ID, type, item, business time, text.
                    list.Add(new VoiceMessageViewModel
                    {
                        BusinessTime = TryConvertUtil.ToDateTime(row[3]),
                        ItemId = TryConvertUtil.ToLong(row[2], 0),
                        MessageType = TryConvertUtil.ToInt(row[1]),
                        VoiceMessageId = TryConvertUtil.ToInt(row[0]),
                        MessageText= row[4].ToString(),
                    });
                }
            }
            return list;
        }
        /// <summary>
        /// 标记消息已播放
        /// </summary>
        /// <param name="messageId"></param>
        /// <param name="terminalCode"></param>
        public void SetPlayed(int messageId, string terminalCode)
        {
            // Uses named parameters instead of text built into the SQL. Once this row exists,
            // FindMessages no longer returns the message for that terminal.
            string sql = @"
INSERT INTO `voice_message_player` (
  `voice_message_id`,
  `terminal_code`,
  `created_on`
) 
VALUES
  (
    @messageId,
    @terminalCode,
    NOW()
  );
";
            Evt.Framework.Common.ParameterCollection parameter = new Evt.Framework.Common.ParameterCollection();
            parameter.Add("@terminalCode", terminalCode);
            parameter.Add("@messageId", messageId);
            DbUtil.DataManager.IData.ExecuteNonQuery(sql, parameter);
        }
    }
}
