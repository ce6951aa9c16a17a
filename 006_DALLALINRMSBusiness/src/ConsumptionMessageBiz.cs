/*
 * Manages consumption messages shown on terminals. It counts and pages the messages a terminal has
 * not read, marks a message as read for one terminal, and creates service and payment messages.
 * Read state is kept per terminal as rows in consumption_message_reader, so a message stays unread
 * for a terminal until UpdateReaderMessage inserts that terminal's row. The queries only consider
 * messages with status_code 1 whose order has status_code 1 and order_status below 99.
 * FindConsumptionMessages builds view models from the paged rows, the dining table list from
 * OrderBiz and staff records from StaffBiz, and words each creation time through FormatTime.
 */
using DALLALIN.RMS.BusinessLogicCommon;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using MySql.Data.MySqlClient;
using Evt.Framework.Common;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// ConsumptionMessageBiz
    /// </summary>
    public class ConsumptionMessageBiz : BaseBiz
    {
        private static object obj = new object();
        private ConsumptionMessageBiz()
        {
        }

        private static ConsumptionMessageBiz _instance = null;
        /// <summary>
        /// Double-checked locking, so at most one instance is created even when several threads
        /// first read this at once.
        /// </summary>
        public static ConsumptionMessageBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ConsumptionMessageBiz();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// 获取指定终端未读消息总数
        /// </summary>
        /// <param name="terminalCode"></param>
        /// <returns></returns>
        public int GetAllNoneReaderMeesageCount(string terminalCode)
        {
            // The LEFT JOIN only matches reader rows for this terminal, and the IS NULL filter
            // keeps messages with no such row. Reads recorded by other terminals do not lower this
            // terminal's count.
            var sql = @"SELECT 
COUNT(*) FROM `consumption_message` m
INNER JOIN dining_order o ON m.`order_id` = o.`order_id` AND o.`order_status` < 99 AND o.status_code = 1
LEFT JOIN `consumption_message_reader` r ON m.`consumption_message_id` = r.`consumption_message_id` AND r.`terminal_code`=@terminal_code
WHERE m.`status_code` = 1 AND  r.`terminal_code` IS NULL";
            var ps = new ParameterCollection();
            ps.Add("@terminal_code", terminalCode);
            // A null or non-numeric scalar becomes 0.
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql, ps), 0);
        }

        /// <summary>
        /// 获取指定终端未读消息总数
        /// </summary>
        /// <param name="terminalCode"></param>
        /// <returns></returns>
        public int GetAllNoneReaderMeesageCount(ConsumptionMessageType type, string terminalCode)
        {
            // Same anti-join as the overload above, narrowed to one message_type.
            var sql = @"SELECT 
COUNT(*) FROM `consumption_message` m
INNER JOIN dining_order o ON m.`order_id` = o.`order_id` AND o.`order_status` < 99 AND o.status_code = 1
LEFT JOIN `consumption_message_reader` r ON m.`consumption_message_id` = r.`consumption_message_id` AND r.`terminal_code`=@terminal_code
WHERE m.`status_code` = 1 AND m.`message_type`=@message_type AND r.`terminal_code` IS NULL";
            var ps = new ParameterCollection();
            ps.Add("@terminal_code", terminalCode);
            ps.Add("@message_type", (int)type);
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql, ps), 0);
        }

        /// <summary>
        /// 获取消息列表
        /// </summary>
        /// <param name="type"></param>
        /// <param name="terminalCode"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<ConsumptionMessageViewModel> FindConsumptionMessages(ConsumptionMessageType type, string terminalCode, int pageIndex, int pageSize)
        {
            var sql = string.Empty;

            // Kitchen messages use their own message_text. Other types take their text and
            // need_jump from the linked bi_call_out_setting row, and need_jump is 0 when no row
            // matches.
            if(type == ConsumptionMessageType.KitchenMessage)
            {
            //消息类型为点菜确认的
            sql = @"SELECT 
m.`consumption_message_id`,m.`created_on`,m.`service_user_id`,
m.`message_text`,m.`message_type`,m.`order_id`,
o.`dining_table_id`,o.`virtual_table_serial`,
IF(r.`terminal_code` IS NULL,0,1) AS IsReader
 FROM `consumption_message` m
INNER JOIN dining_order o ON m.`order_id` = o.`order_id` AND o.`order_status` < 99 AND o.status_code = 1
LEFT JOIN `consumption_message_reader` r ON m.`consumption_message_id` = r.`consumption_message_id` AND r.`terminal_code`=@terminal_code
WHERE m.`status_code` = 1 AND m.`message_type` = @message_type
ORDER BY m.`created_on` DESC
LIMIT {0},{1}
";
            
            }
            else
            {
                //消息类型为服务中的
                sql = @"SELECT 
m.`consumption_message_id`,m.`created_on`,m.`service_user_id`,
s.`content` AS message_text,m.`message_type`,m.`order_id`,
o.`dining_table_id`,o.`virtual_table_serial`,
IF(r.`terminal_code` IS NULL,0,1) AS IsReader,
IFNULL(s.`content_type`,0) AS need_jump
 FROM `consumption_message` m
INNER JOIN dining_order o ON m.`order_id` = o.`order_id` AND o.`order_status` < 99 AND o.status_code = 1
LEFT JOIN `consumption_message_reader` r ON m.`consumption_message_id` = r.`consumption_message_id` AND r.`terminal_code`=@terminal_code
LEFT JOIN bi_call_out_setting s ON m.`call_out_setting_id` = s.`call_out_setting_id`
WHERE m.`status_code` = 1 AND m.`message_type` =  @message_type
ORDER BY m.`created_on` DESC
LIMIT {0},{1}
";
            }
            // pageIndex is one-based: page 1 of size 20 gives LIMIT 0,20, and page 3 gives LIMIT
            // 40,20. Only these two integers are formatted into the text, while terminal and type
            // are passed as parameters.
            sql = string.Format(sql, (pageIndex - 1) * pageSize, pageSize);            
            var ps = new ParameterCollection();
            ps.Add("@terminal_code", terminalCode);
            ps.Add("@message_type", (int)type);
            var models = new List<ConsumptionMessageViewModel>();
            var dt = DataManager.IData.ExecuteDataTable(sql, ps, false);
            if (dt != null && dt.Rows.Count > 0)
            {
                // The table list is fetched once per page and matched to each row by order id. A
                // row with no matching table gets an empty TableName.
                var diningTables = OrderBiz.Instance.FindDiningTableList();
                foreach (DataRow row in dt.Rows)
                {
                    var serviceUserId = TryConvertUtil.ToInt(row["service_user_id"], 0);
                    var orderId = TryConvertUtil.ToLong(row["order_id"], 0);
                    var diningTable = diningTables.Find(o => o.OrderId == orderId);
                    var staffinfo = new StaffInfo();
                    // Staff are fetched one row at a time and only for a positive service_user_id.
                    // Otherwise the blank StaffInfo leaves ServiceUser empty.
                    if (serviceUserId > 0)
                    {
                        staffinfo = StaffBiz.Instance.GetStaffById(serviceUserId);
                    }
                    // ServiceUser joins serial and name with a dash, so serial 12 and name X give
                    // "12-X". HasService depends only on service_user_id being positive.
                    var model = new ConsumptionMessageViewModel()
                    {
                        Content = row["message_text"].ToString(),
                        HasService = serviceUserId > 0 ? true : false,
                        IsReader = TryConvertUtil.ToInt(row["IsReader"], 0) == 1,
                        MessageId = TryConvertUtil.ToLong(row["consumption_message_id"], 0),
                        OrderId = TryConvertUtil.ToLong(row["order_id"], 0),
                        MessageType = TryConvertUtil.ToInt(row["message_type"], 0),
                        ServiceUser = staffinfo.StaffId > 0 ? staffinfo.StaffSerial + "-" + staffinfo.StaffName : string.Empty,
                        TableName = diningTable != null ? diningTable.TableName : string.Empty,
                        TimeDesc = FormatTime(TryConvertUtil.ToDateTime(row["created_on"])),
                    };
                    // Kitchen messages always allow a jump. Other types allow it only when the
                    // call-out setting's content_type is 1.
                    if(type == ConsumptionMessageType.KitchenMessage)
                    {
                        model.NeedToJump = true;
                    }
                    else
                    {
                        model.NeedToJump = TryConvertUtil.ToInt(row["need_jump"], 0) == 1;
                    }
                    
                    models.Add(model);
                }
            }
            return models;
        }

        /// <summary>
        /// 格式化时间显示
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string FormatTime(DateTime time)
        {
            // Each unit is rounded up on its own, and the first unit under its limit wins. A span
            // of 90 seconds gives seconds 90 and minutes 2, so the minutes text with 2. A span of
            // 59 minutes 30 seconds rounds to 60 minutes and falls through to hours, giving 1. A
            // future time gives a negative span and lands in the first branch.
            var span = RMSDateTime.Now - time;

            var seconds = Math.Ceiling(span.TotalSeconds);
            var minutes = Math.Ceiling(span.TotalMinutes);
            var hours = Math.Ceiling(span.TotalHours);
            var days = Math.Ceiling(span.TotalDays);

            if (seconds < 60)
            {
                return "刚才";
            }
            else if (minutes < 60)
            {
                return minutes.ToString() + "分钟前";
            }
            else if (hours < 24)
            {
                return hours.ToString() + "小时前";
            }
            else if (days < 30)
            {
                return days.ToString() + "天前";
            }
            else
            {
                // Once the rounded-up day count reaches 30 (for example 29.5 days), the full
                // timestamp is shown instead.
                return time.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        /// <summary>
        /// 将消息标识为已读
        /// </summary>
        /// <param name="messageId"></param>
        public void UpdateReaderMessage(int messageId, string terminalCode)
        {

            try
            {
                // The existence check and the insert share one transaction. A repeat call for the
                // same message and terminal finds the existing row and inserts nothing.
                DataManager.BeginTransaction();

                var sql = @"SELECT COUNT(*) FROM consumption_message_reader WHERE consumption_message_id='{0}' AND terminal_code='{1}'";
                // messageId is an int, and terminalCode is escaped with MySqlHelper.EscapeString
                // because both are placed inside quoted literals in the text.
                sql = string.Format(sql, messageId, MySqlHelper.EscapeString(terminalCode));
                if (TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql), 0) == 0)
                {
                    var reader = new ConsumptionMessageReaderInfo()
                    {
                        ConsumptionMessageId = messageId,
                        ConsumptionMessageReaderId = 0,
                        CreatedOn = RMSDateTime.Now,
                        ReaderType = 1,
                        StatusCode = (int)StatusCodeEnum.Normal,
                        TerminalCode = terminalCode
                    };

                    GetRepository<ConsumptionMessageReaderInfo>().Create(reader);
                }

                DataManager.CommitTransaction();

            }
            catch (Exception ex)
            {
                // The failure is rolled back and logged but not rethrown, so the caller cannot
                // tell from the return whether the message was marked.
                DataManager.RollbackTransaction();
                LogUtil.Error("标识为已读失败！", ex);
            }
        }

        /// <summary>
        /// 获取消息
        /// </summary>
        /// <param name="messageId"></param>
        /// <returns></returns>
        public ConsumptionMessageInfo GetConsumptionMessageInfoByMessageId(int messageId)
        {
            return GetRepository<ConsumptionMessageInfo>().GetModel(messageId);
        }

        /// <summary>
        /// 更新消息
        /// </summary>
        /// <param name="info"></param>
        public void UpdateConsumptionMessageInfo(ConsumptionMessageInfo info)
        {
            GetRepository<ConsumptionMessageInfo>().Update(info);
        }

        /// <summary>
        /// 接受服务
        /// </summary>
        /// <param name="info"></param>
        public void ReceviceMessage(CallingServiceResultVModel info)
        {
            var onlineMessageId = info.Id;
            // online_message_id is the duplicate key: a message already imported under the same
            // online id is refused.
            var sql = "SELECT COUNT(*) FROM consumption_message WHERE online_message_id=" + onlineMessageId;
            if (TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql), 0) > 0)
            {
                // Thrown before the try, so a duplicate reaches the caller; insert errors
                // below are logged and rethrown.
                throw new MessageException("已导入过");
            }

            try
            {
                // A received service becomes a Service message with no staff assigned and
                // ServiceTime at the minimum date. info.Id and CallingServiceId are narrowed to
                // int here.
                var messageInfo = new ConsumptionMessageInfo()
                {
                    CallOutSettingId = (int)info.CallingServiceId,
                    ConsumptionMessageId = 0,
                    CreatedOn = RMSDateTime.Now,
                    MessageText = "收到服务",
                    MessageType = (int)ConsumptionMessageType.Service,
                    OnlineMessageId = (int)info.Id,
                    OrderId = info.DiningOrderId,
                    ServiceTime = Consts.RMS_MinDate,
                    ServiceUserId = 0,
                    StatusCode = (int)StatusCodeEnum.Normal
                };
                GetRepository<ConsumptionMessageInfo>().Create(messageInfo);
            }
            catch(Exception ex)
            {
                LogUtil.Error("接收消息错误", ex);
                throw;
            }
        }

        /// <summary>
        /// 创建买单消息
        /// </summary>
        /// <param name="messageText"></param>
        /// <param name="orderId"></param>
        public void CreatePaymentMessage(string messageText, long orderId)
        {
            // Payment messages come from no online message and no call-out setting, so both ids
            // are 0. The caller supplies the text.
            var messageInfo = new ConsumptionMessageInfo()
            {
                CallOutSettingId = 0,
                ConsumptionMessageId = 0,
                CreatedOn = RMSDateTime.Now,
                MessageText = messageText,
                MessageType = (int)ConsumptionMessageType.Payment,
                OnlineMessageId = 0,
                OrderId = orderId,
                ServiceTime = Consts.RMS_MinDate,
                ServiceUserId = 0,
                StatusCode = (int)StatusCodeEnum.Normal
            };
            GetRepository<ConsumptionMessageInfo>().Create(messageInfo);

        }
    }
}
