/*
 * Keeps a queue of upload messages tied to dining orders. CreateMessage inserts a message with
 * status 1, type 1 and a snowflake ID. GetPendingMessageQueue returns type-1 messages still at
 * status 1 whose order has order_status below 99, status_code 1 and a positive online_fans_id.
 * UpdateMessageStatus then changes a message's status, and any status other than 1 takes it out of
 * that pending list.
 */
using DALLALIN.RMS.Business;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Net.Http;
using DALLALIN.RMS.Business.Infrastructure;

namespace DALLALIN.RMS.Business
{
    public class UploadMessageQueueBiz : BaseBiz
    {
        private static object obj = new object();

        private static UploadMessageQueueBiz _instance = null;

        private UploadMessageQueueBiz()
        {
        }
        public static UploadMessageQueueBiz Instance
        {
            get                                                                                                                                                 
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new UploadMessageQueueBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// 创建一个新的消息
        /// </summary>
        /// <param name="orderId">订单ID</param>
        /// <param name="messageText">消息内容</param>
        public void CreateMessage(long orderId, string messageText, decimal dishNum,decimal dishAmount)
        {
            // A new message starts at MessageStatus 1, the status GetPendingMessageQueue reads.
            // Its ID comes from SnowFlakeUtil, not from the database.
            UploadMessageQueueInfo queue = new UploadMessageQueueInfo
            {
                CreatedOn = RMSDateTime.Now,
                MessageStatus = 1,
                MessageText = messageText,
                MessageType = 1,
                OrderId = orderId,
                StatusCode = 1,
                UploadMessageQueueId = SnowFlakeUtil.GetId(),
                DishAmount = dishAmount,
                DishNum = dishNum
            };

            this.GetRepository<UploadMessageQueueInfo>().Create(queue);
        }

        public List<UploadMessageQueueViewModel> GetPendingMessageQueue()
        {
            // The inner join drops messages whose order row no longer exists. Only orders with a
            // positive online_fans_id qualify, so messages for other orders stay queued but are
            // never returned here.
            string sql = @"
SELECT
u.`order_id`,u.`message_text`,o.`online_fans_id`,`upload_message_queue_id`,`dish_num`,`dish_amount`
FROM upload_message_queue u
INNER JOIN dining_order o ON u.`order_id` = o.`order_id`
WHERE o.`order_status`< 99 AND o.`status_code`= 1 AND u.`message_type` = 1 AND o.`online_fans_id` > 0 AND `message_status` = 1
";
            List<UploadMessageQueueViewModel> list = new List<UploadMessageQueueViewModel>();

            System.Data.DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql);
            if (table != null && table.Rows.Count > 0)
            {
                foreach (System.Data.DataRow row in table.Rows)
                {
                    // Numeric columns fall back to 0 when they can't be converted, and the message
                    // text is taken as it is.
                    list.Add(new UploadMessageQueueViewModel
                    {
                        MessageText = row["message_text"].ToString(),
                        OnlineFansId = TryConvertUtil.ToInt(row["online_fans_id"], 0),
                        OrderId = TryConvertUtil.ToLong(row["order_id"], 0),
                        UploadMessageQueueId = TryConvertUtil.ToLong(row["upload_message_queue_id"], 0),
                        DishAmount = TryConvertUtil.ToDecimal(row["dish_amount"], 0),
                        DishNum = TryConvertUtil.ToDecimal(row["dish_num"], 0)
                    });
                }
            }

            return list;
        }

        public void UpdateMessageStatus(long messageId, UploadMessageQueueStatusType status)
        {
            // Only the key and MessageStatus are set, and only MessageStatus is written, so the
            // text, dish count and amount stay as stored.
            UploadMessageQueueInfo info = new UploadMessageQueueInfo
            {
                UploadMessageQueueId = messageId,
                MessageStatus = (int)status
            };
            this.GetRepository<UploadMessageQueueInfo>().Update(info, "MessageStatus");
        }
    }
}
