/*
 * A singleton that writes a downloaded DataSet of online orders, bookings, takeouts and their
 * dishes into the local MySQL database. The constructor registers the seven receivable tables with
 * their expected fields and primary keys. DownloadOnlineOrder first cancels gift dishes whose
 * parent dish was cancelled. It then turns every row of each registered table into a REPLACE
 * statement, batched, and records rows flagged for a sync callback. Next it pairs bookings and
 * takeouts with their orders to queue voice-message SQL and update takeout state. All the SQL then
 * runs in one transaction, and the callback rows are returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DALLALIN.RMS.DTO;
using MySql.Data.MySqlClient;
using MySql.Data.Types;
using DALLALIN.RMS.Infrastructure;
using DbUtil = DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 下载最新的线上订单
    /// </summary>
    public class DownloadOnlineOrderBiz : BaseBiz
    {
        /// <summary>
        /// 时间戳字段的名称(从云端更新到本地数据库，时间戳字段一定跟云端数据库保持一致)
        /// 所以没使用DTO中的TimeStampColumnName属性
        /// </summary>
        private const string TimeStampColumnName = "time_stamp";

        /// <summary>
        /// Lock object for the double-checked creation of _instance below.
        /// </summary>
        private static readonly object obj = new object();
        private static DownloadOnlineOrderBiz _instance;
        public static DownloadOnlineOrderBiz Instance
        {
            get
            {
                // The outer check avoids taking the lock once the instance exists. The inner check
                // stops two threads that both saw null from each building an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new DownloadOnlineOrderBiz();
                        }
                    }
                }
                return _instance;
            }
        }
        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        private DownloadOnlineOrderBiz()
        {

            // Each receive table name is a dictionary key, so Add would throw if two repositories
            // reported the same table name.
            tableAndFields.Add(GetRepository<OlBookDepositInfo>().ReceiveTableName, GetRepository<OlBookDepositInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlBookDepositInfo>().ReceiveTableName, GetRepository<OlBookDepositInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlBookInfo>().ReceiveTableName, GetRepository<OlBookInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlBookInfo>().ReceiveTableName, GetRepository<OlBookInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlBookTableInfo>().ReceiveTableName, GetRepository<OlBookTableInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlBookTableInfo>().ReceiveTableName, GetRepository<OlBookTableInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlOnlineOrderDishInfo>().ReceiveTableName, GetRepository<OlOnlineOrderDishInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlOnlineOrderDishInfo>().ReceiveTableName, GetRepository<OlOnlineOrderDishInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlOnlineOrderDishRequestMappingInfo>().ReceiveTableName, GetRepository<OlOnlineOrderDishRequestMappingInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlOnlineOrderDishRequestMappingInfo>().ReceiveTableName, GetRepository<OlOnlineOrderDishRequestMappingInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlOnlineOrderInfo>().ReceiveTableName, GetRepository<OlOnlineOrderInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlOnlineOrderInfo>().ReceiveTableName, GetRepository<OlOnlineOrderInfo>().ReceivePrimaryKeyName);

            tableAndFields.Add(GetRepository<OlTakeoutInfo>().ReceiveTableName, GetRepository<OlTakeoutInfo>().GetAllFieldList());
            tablePks.Add(GetRepository<OlTakeoutInfo>().ReceiveTableName, GetRepository<OlTakeoutInfo>().ReceivePrimaryKeyName);

            // These names are cached so the loops in DownloadOnlineOrder can recognise the special
            // tables by name.
            _onlineOrderTableName = GetRepository<OlOnlineOrderInfo>().ReceiveTableName;
            _takeoutTableName = GetRepository<OlTakeoutInfo>().ReceiveTableName;
            _bookTableName = GetRepository<OlBookInfo>().ReceiveTableName;
            _onlineOrderDishTableName = GetRepository<OlOnlineOrderDishInfo>().ReceiveTableName;
        }
        #endregion
        /// <summary>
        /// 接收数据库同步的数据集合 格式{table,fields}
        /// </summary>
        private Dictionary<string, List<string>> tableAndFields = new Dictionary<string, List<string>>();
        /// <summary>
        /// Maps each receive table to its primary key column. It is only read when a table carries
        /// the sync_callback flag.
        /// </summary>
        private Dictionary<string, string> tablePks = new Dictionary<string, string>();
        private string _onlineOrderTableName = string.Empty;
        private string _onlineOrderDishTableName = string.Empty;
        private string _takeoutTableName = string.Empty;
        private string _bookTableName = string.Empty;
        /// <summary>
        /// 保存订单数据到数据库当中
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public List<ReservationSyncDataRow> DownloadOnlineOrder(System.Data.DataSet ds)
        {
            List<DALLALIN.RMS.DTO.ReservationSyncDataRow> tableRows = new List<DALLALIN.RMS.DTO.ReservationSyncDataRow>();
            // A null or table-less DataSet writes nothing and returns an empty list.
            if (ds == null || ds.Tables.Count == 0)
            {
                return tableRows;
            }
            
            var listOrders = new List<DALLALIN.RMS.DTO.OlOnlineOrderInfo>();
            var listTakeouts = new List<DALLALIN.RMS.DTO.OlTakeoutInfo>();
            var listBooks = new List<DALLALIN.RMS.DTO.OlBookInfo>();
            var allSqlList = new List<string>();
            // total counts rows across all tables, not per table, so a batch of 60 statements can
            // mix rows from several tables.
            int total = 0;
            System.Text.StringBuilder sbAllSql = new System.Text.StringBuilder();

            foreach (System.Data.DataTable table in ds.Tables)
            {
                // Only the first table named as the order-dish table is processed, because the
                // break below ends this pass after it.
                if (table.TableName == _onlineOrderDishTableName)
                {
                    //套餐_餐盒_赠品处理
                    List<int> giftOrRequest = new List<int>();
                    var OlOrderDishs = GetRepository<OlOnlineOrderDishInfo>().ListModel(table);
                    //不是界面的改赠品状态，要根据赠品是否有效，处理赠品子单
                    foreach (OlOnlineOrderDishInfo gift in OlOrderDishs.FindAll(o => o.TeaType == (int)DishTeaType.Gift))
                    {
                        if (gift.StatusCode == (int)OrderDishStatusType.Undone)
                        {
                            OlOnlineOrderDishInfo parent = OlOrderDishs.Find(t => t.OlOrderDishId == gift.BelongOrderDishId);
                            if (parent != null && parent.StatusCode == (int)OrderDishStatusType.Cancel)
                            {
                                giftOrRequest.Add(gift.OlOrderDishId);
                            }
                        }
                    }
                    //后面插入数据库
                    foreach (DataRow row in table.Rows)
                    {
                        // The change is made on the DataTable itself so that the REPLACE
                        // statements built in the next pass write the cancelled status.
                        if (giftOrRequest.Contains(row["ol_order_dish_id"].ToInt()))
                        {
                            row["status_code"] = (int)OrderDishStatusType.Cancel;
                        }
                    }
                    break;
                }
            }
            //遍历所有的Table
            foreach (DataTable table in ds.Tables)
            {
                //获取当前的table存在的字段
                if (tableAndFields.ContainsKey(table.TableName))
                {
                    if (table.TableName == _onlineOrderTableName)
                    {
                        // The typed lists are kept for the booking and takeout pairing done after
                        // the REPLACE statements are built.
                        listOrders = GetRepository<OlOnlineOrderInfo>().ListModel(table);
                    }
                    if (table.TableName == _takeoutTableName)
                    {
                        listTakeouts = GetRepository<OlTakeoutInfo>().ListModel(table);
                    }
                    if (table.TableName == _bookTableName)
                    {
                        listBooks = GetRepository<OlBookInfo>().ListModel(table);
                    }

                    // Only columns that are both present in the download and expected for the
                    // table are written. Extra incoming columns are dropped.
                    List<string> fieldExist = new List<string>();
                    var fieldExpect = tableAndFields[table.TableName];
                    foreach (DataColumn column in table.Columns)
                    {
                        if (fieldExpect.Contains(column.ColumnName))
                        {
                            fieldExist.Add(column.ColumnName);
                        }
                    }
                    // A table sharing no columns with the expected list is skipped, including its
                    // callback rows.
                    if (fieldExist.Count == 0)
                    {
                        continue;
                    }
                    #region 判断是否文件下载上来的数据表记录有需要PUSH的数据 
                    //放在合并SQL之前的理由是，此时Table中的是本地原始数据 所以云端返回的原始PK是正确的
                    var syncTableName = string.Empty;
                    var syncTablePkName = string.Empty;

                    #region 新版本的餐厅申请同步回调
                    // A table marked with the sync_callback extended property has every row
                    // reported back. Each row is reported with its primary key and time_stamp
                    // value, so both columns must be present in the table.
                    if (table.ExtendedProperties.Contains("sync_callback"))
                    {
                        syncTableName = table.TableName;
                        syncTablePkName = tablePks[table.TableName];
                    }
                    #endregion

                    if (!string.IsNullOrWhiteSpace(syncTableName) && !string.IsNullOrWhiteSpace(syncTablePkName))
                    {
                        foreach (DataRow r in table.Rows)
                        {
                            tableRows.Add(new DALLALIN.RMS.DTO.ReservationSyncDataRow()
                            {
                                PK = (r[syncTablePkName]).ToUInt(),
                                TableName = syncTableName,
                                TimeStamp = r[TimeStampColumnName].ToDateTime()
                            });
                        }
                    }
                    #endregion


                    // REPLACE INTO removes any existing row with the same primary or unique key
                    // and then inserts the new one. A re-downloaded record therefore overwrites
                    // the local copy.
                    foreach (DataRow rowExp in table.Rows)
                    {
                        StringBuilder sbAllFields = new StringBuilder();
                        StringBuilder sbAllValues = new StringBuilder();
                        StringBuilder sqlReplace = new StringBuilder();
                        //循环生成SQL语句
                        sqlReplace.Append("REPLACE INTO {0}({1}) VALUES({2});");
                        foreach (var ext in fieldExist)
                        {
                            sbAllFields.Append("`").Append(ext).Append("`,");
                            string fullName = table.Columns[ext].DataType.FullName;
                            if (fullName == typeof(DateTime).FullName || fullName == typeof(MySqlDateTime).FullName)
                            {
                                // Date columns are written to the second:
                                // 12:34:56 is stored as 12:34:56.
                                var time = MySqlHelper.EscapeString(rowExp[ext].ToDateTime().ToString("yyyy-MM-dd HH:mm:ss"));
                                sbAllValues.Append("'").Append(time).Append("',");
                            }
                            else
                            {
                                // Every other value is sent as an escaped quoted string. A DBNull
                                // becomes an empty string '' rather than NULL.
                                sbAllValues.Append("'").Append(MySqlHelper.EscapeString(rowExp[ext].ToString())).Append("',");
                            }
                        }
                        // Drops the trailing comma. fieldExist is known to be non-empty here, so
                        // there is always one to remove.
                        sbAllFields.Remove(sbAllFields.Length - 1, 1);
                        sbAllValues.Remove(sbAllValues.Length - 1, 1);
                        sbAllSql.Append(string.Format(sqlReplace.ToString(), table.TableName, sbAllFields.ToString(), sbAllValues.ToString()));
                        total++;
                        //每60条生成一个Replace语句，从而避免最大可用内存不够的情况
                        if (total % 60 == 0)
                        {
                            // Flushes after each 60th statement. For example, 130 rows give
                            // batches of 60 and 60 here, and the last 10 are added after the
                            // loops.
                            allSqlList.Add(sbAllSql.ToString());
                            sbAllSql.Clear();
                        }
                    }
                }
            }

            // Cross joins every booking with every order, keeping pairs with the same OlOrderId
            // where both have StatusCode 1.
            var tuples = listBooks.SelectMany(c => listOrders, (c, m) => new { c, m })
                .Where(a => a.c.OlOrderId == a.m.OlOrderId && a.c.StatusCode == 1 && a.m.StatusCode == 1)
                .Select(a => new { Book = a.c, Order = a.m }).ToList();
            StringBuilder sbBookSql = new StringBuilder();
            StringBuilder sbBookSql1 = new StringBuilder();
            tuples.ForEach(o => {
                if (o.Order.OrderPlatform != 3 && o.Book.OrderStatus == 1)
                {
                    //除了美团外来预订单都播放来人语音
                    sbBookSql.AppendFormat($@"
INSERT INTO `voice_message` (`message_type`,`item_id`,`created_on`)
SELECT '1','{o.Book.OlOrderId}',NOW() FROM DUAL WHERE NOT EXISTS(SELECT 1 FROM voice_message WHERE message_type='1' AND item_id='{o.Book.OlOrderId}');");
                    // Replaces the arrival reminder. Reminders for this order with a different
                    // business_time are deleted, and one for the current expected arrival time is
                    // inserted only if it does not already exist. Repeated downloads therefore
                    // leave a single matching reminder.
                    sbBookSql1.AppendFormat($@"
#删除原的预抵时间消息
DELETE FROM voice_message 
WHERE message_type = {(int)VoiceMessageType.BOOK_ARRIVE} AND item_id = '{o.Book.OlOrderId}' AND business_time<>'{o.Book.ExpectedArrivalTime}';
#增加新预抵提醒消息
INSERT INTO `voice_message` ( `message_type`,`item_id`,`business_time`, `created_on`)
SELECT '{(int)VoiceMessageType.BOOK_ARRIVE}','{o.Book.OlOrderId}','{o.Book.ExpectedArrivalTime}',NOW() FROM DUAL WHERE NOT EXISTS(SELECT 1 FROM voice_message WHERE message_type='{(int)VoiceMessageType.BOOK_ARRIVE}' AND item_id='{o.Book.OlOrderId}' AND business_time='{o.Book.ExpectedArrivalTime}');
");
                }

            });
            // Pairs takeouts with orders the same way as bookings, by equal OlOrderId with both
            // StatusCode values equal to 1.
            var tuples1 = listTakeouts.SelectMany(c => listOrders, (c, m) => new { c, m })
                .Where(a => a.c.OlOrderId == a.m.OlOrderId && a.c.StatusCode == 1 && a.m.StatusCode == 1)
                .Select(a => new { Takeout = a.c, Order = a.m }).ToList();
            StringBuilder sbTakeoutSql = new StringBuilder();
            tuples1.ForEach(o => {
                // A customer cancel request on a takeout whose status is 1, 2, 4, 5 or 7 raises
                // the refund flag. This call runs before the transaction below begins.
                if (o.Takeout.UserRequireCancel == 1 && new[] { 1, 2, 4, 5, 7 }.Contains(o.Takeout.OrderStatus))
                {
                    SystemBusinessStateBiz.Instance.UpdateValue(SystemBusinessStateBiz.BusinessStateKey.HasTakeoutRefundOrder, "1");
                }

                if (o.Takeout.OrderStatus == (int)TakeoutOrderStatus.MerchantConfirmedRejected)
                {
                    // The delivery record is looked up by the Baidu takeout type and the order id
                    // as text. A rejected order with no delivery record is skipped.
                    var model = TakeoutDeliveryBiz.Instance.GetByThirdId((int)DevliveryThirdTakeoutType.BaiduTakeout, o.Takeout.OlOrderId.ToString());
                    if (model != null)
                    {
                        model.DeliveryStatus = (int)BusinessLogicCommon.Enums.ThirdPlatform.ThirdTakeoutDeliveryStatus.DeliveryFailed;
                        TakeoutDeliveryBiz.Instance.Update(model, "DeliveryStatus");
                    }
                }
            });
            //最后重复的数据，单独生成一个SQL
            if (sbAllSql.Length > 0)
            {
                // Adds the statements left over after the last full batch of 60.
                allSqlList.Add(sbAllSql.ToString());
            }
            // When no REPLACE statements were built, the queued voice SQL is not executed either.
            if (allSqlList.Count > 0)
            {
                try
                {
                    // All batches and the voice SQL share one transaction, so a failure in any of
                    // them rolls back every write from this download.
                    DbUtil.DataManager.BeginTransaction();
                    foreach (var sql in allSqlList)
                    {
                        if (!string.IsNullOrWhiteSpace(sql))
                        {
                            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
                        }
                    }
                    #region 前厅语音
                    // The voice messages run after the REPLACE batches, inside the same
                    // transaction.
                    if (sbBookSql.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(sbBookSql.ToString());
                    }
                    if (sbBookSql1.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(sbBookSql1.ToString());
                    }
                    if (sbTakeoutSql.Length > 0)
                    {
                        DbUtil.DataManager.IData.ExecuteNonQuery(sbTakeoutSql.ToString());
                    }
                    #endregion
                    DbUtil.DataManager.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Rolls back and then rethrows, so the caller gets no callback rows when the
                    // write fails.
                    DbUtil.DataManager.RollbackTransaction();
                    throw ex;
                }
            }
            // These rows are collected before the writes and are only returned after a successful
            // commit, or directly when there was nothing to write.
            return tableRows;
           
        }
           
    }
}
