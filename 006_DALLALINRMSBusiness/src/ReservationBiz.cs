/*
 * Reads and writes restaurant reservations, which are stored as online orders: an ol_online_order
 * header plus ol_book, ol_book_table, ol_book_deposit and ol_online_order_dish rows that share one
 * ol_order_id. Most query methods build MySQL text that embeds the current shop's org from
 * ShopConfig, run it through DbUtil.DataManager.IData, and map the resulting DataTable rows into
 * view models. The public "...Sql" methods only return query text; the matching executing methods
 * pass their result table to a shared row mapper, so the column aliases in the SQL and the names
 * read by the mappers must stay in step. Queries scoped to the current business window get their
 * timespan id and begin/end times from GetBusinessTimespanInfo. SaveReservation first marks an
 * order's old table links inactive and then rewrites its rows in one batch, optionally inside a
 * transaction.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using Newtonsoft.Json;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Windows.Forms;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// Reservation business logic shared through the single Instance; per-model row mapping and
    /// REPLACE INTO statement building come from GetRepository&lt;T&gt;().
    /// </summary>
    public class ReservationBiz : BaseBiz
    {
        /// <summary>
        /// Lock target used only while the shared instance is first created.
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// Lazily created shared instance; it stays null until Instance is first read.
        /// </summary>
        private static ReservationBiz _instance = null;
        /// <summary>
        /// 单例
        /// </summary>
        public static ReservationBiz Instance
        {
            get
            {
                // Double check: the outer test skips the lock once the instance exists, and the
                // inner test inside the lock stops two threads that both saw null from each
                // creating an instance.
                if (_instance == null)
                {
                    lock (obj)
                    {
                        if (_instance == null) _instance = new ReservationBiz();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Private, so the Instance property is the only way to obtain an object of this class.
        /// </summary>
        private ReservationBiz() { }

        /// <summary>
        /// 通过预定表查找线上订单信息
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public int GetOnlineOrderIdByBookId(int bookId)
        {
            // Reads ol_order_id from the ol_book row with this book_id; the id is quoted, which
            // MySQL compares numerically against the integer column.
            string bookOrderSql = String.Format("SELECT ol_order_id FROM `ol_book` WHERE  `book_id` = '{0}';", bookId);
            // 0 is the fallback handed to TryConvertUtil.ToInt, so callers can treat 0 as "no
            // linked online order" when the scalar is empty.
            return TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(bookOrderSql), 0);
        }

        /// <summary>
        /// 店内快速获取线上订单信息
        /// </summary>
        /// <param name="onlineOrderId"></param>
        public void GetOnlineOrderInfo(int onlineOrderId, ref OlOnlineOrderInfo order, ref OlBookInfo bookInfo, ref List<OlBookTableInfo> tableInfos, ref List<OlOnlineOrderDishInfo> dishes, ref List<OlOnlineOrderDishRequestMappingInfo> cookings, ref OlBookDepositInfo bookAmountInfo)
        {
            // The header comes from the shop-filtered overload. Detail queries run only when an
            // active order for this shop exists and its ContentType is above OrderOnly; otherwise
            // every ref output except order keeps the value the caller passed in.
            order = GetOnlineOrderInfo(onlineOrderId);
            if (order != null && order.ContentType > (int)OlOnlineContentType.OrderOnly)
            {
                // Five statements sent as one batch. Their result tables come back in this order
                // and are read by index below, so adding or reordering a statement means updating
                // those indexes. All of them read only active rows (status_code=1), and the
                // deposit statement also skips refunded deposits.
                string sql = @"
SELECT * FROM `ol_book` WHERE  `ol_order_id` = '{0}' AND status_code=1;
SELECT * FROM `ol_book_table` WHERE `ol_order_id` = '{0}' AND status_code=1;
SELECT * FROM `ol_online_order_dish` WHERE `ol_order_id` = '{0}' AND status_code=1 ORDER BY sort_index ASC;
SELECT * FROM `ol_online_order_dish_request_mapping` m
INNER JOIN `ol_online_order_dish` od ON m.`online_order_dish_id` = od.`ol_order_dish_id`
WHERE od.`ol_order_id` = '{0}' AND m.status_code=1;
SELECT * FROM `ol_book_deposit` WHERE ol_order_id = '{0}' AND status_code=1 AND is_refund = 0;
";
                // The order id is the only value, and it fills {0} in all five statements.
                sql = String.Format(sql, onlineOrderId);
                DataSet ds = DbUtil.DataManager.IData.ExecuteDataSet(sql, false);

                DataTable bookTable = ds.Tables[0];
                DataTable tableTable = ds.Tables[1];
                DataTable orderDishTable = ds.Tables[2];
                DataTable cookTable = ds.Tables[3];
                DataTable bookAmountTable = ds.Tables[4];
                // Details are mapped only when exactly one active ol_book row exists. With zero or
                // several rows, bookInfo, tableInfos, dishes, cookings and bookAmountInfo all stay
                // as the caller passed them.
                if (bookTable.Rows.Count == 1)
                {
                    bookInfo = this.GetRepository<OlBookInfo>().GetModel(bookTable.Rows[0]);
                    tableInfos = this.GetRepository<OlBookTableInfo>().ListModel(tableTable);

                    var requests = this.GetRepository<OlOnlineOrderDishInfo>().ListModel(orderDishTable);

                    // Rows whose DishProperty is Package, DishMultiMain or DishMultiChild act as
                    // heads, in sort_index order. Each head is appended, followed by the rows
                    // whose BelongOrderDishId equals its OlOrderDishId. A row of another property
                    // is output only through such a head. dishes is appended to rather than
                    // replaced, so the caller must pass a non-null list, and any existing items
                    // are kept.
                    var subdishs = requests.FindAll(a => new int[] { (int)DishProperty.Package, (int)DishProperty.DishMultiMain, (int)DishProperty.DishMultiChild }.Contains(a.DishProperty));
                    foreach (var item in subdishs)
                    {
                        dishes.Add(item);
                        dishes.AddRange(requests.FindAll(a => a.BelongOrderDishId == item.OlOrderDishId));
                    }

                    cookings = this.GetRepository<OlOnlineOrderDishRequestMappingInfo>().ListModel(cookTable);
                    // Starts from an empty deposit object, so callers get a non-null value even
                    // without a deposit row. It is replaced only when exactly one active,
                    // unrefunded deposit row is found.
                    bookAmountInfo = new OlBookDepositInfo();
                    //预订金只取店内收到的
                    if (bookAmountTable.Rows.Count == 1)
                    {
                        bookAmountInfo = this.GetRepository<OlBookDepositInfo>().GetModel(bookAmountTable.Rows[0]);
                    }

                    // Any booking status above CannotCancel is reported as PendingStatus.Pending.
                    // This changes only the returned model; nothing is written back to the
                    // database.
                    if (bookInfo.OrderStatus > (int)BookStatus.CannotCancel)
                    {
                        bookInfo.OrderStatus = (int)PendingStatus.Pending;
                    }
                }
            }

        }

        /// <summary>
        /// 通过　onlineOrderId　查找已出单的线上订单预定信息
        /// </summary>
        /// <param name="onlineOrderId"></param>
        /// <returns></returns>
        public OlOnlineOrderInfo GetOnlineOrderInfo(int onlineOrderId)
        {
            // Matches on order id, active status and the current shop's org, so an order created
            // by another shop is not returned here. Callers test the result for null.
            ConditionCollection conditions = new ConditionCollection();
            conditions.Add(new Condition("ol_order_id", onlineOrderId));
            conditions.Add(new Condition("status_code", 1));
            conditions.Add(new Condition("created_org", ShopConfig.Instance.ShopOrg));
            return this.GetRepository<OlOnlineOrderInfo>().GetModel(conditions);
        }

        /// <summary>
        /// 获取当前时间段的已预定的餐台列表
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public List<int> GetCurrentHasReservationTableIds(DateTime time)
        {
            // The SQL groups by dining_table_id, so each booked table id appears once in the
            // projected list.
            List<ReservationOrder> bookOrders = GetCurrentTableHasReservation(time);
            if (bookOrders != null)
            {
                return bookOrders.Select(o => o.TableId).ToList();
            }

            return new List<int>();
        }

        /// <summary>
        /// 获取今天 “营业时间段”内的所有预定
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetCurrentTableHasReservationSql(DateTime time)
        {
            // Item1 is the business timespan id. Item2 holds the window's begin and end on the
            // date of time, with the end moved to the next day for a cross-day span. When no
            // timespan matches, the id is 0 and both bounds are DateTime.MinValue.
            var timeInfo = GetBusinessTimespanInfo(time);

            // Returns one row per booked table (GROUP BY dining_table_id) whose arrival falls
            // within the window, with the same timespan id, order_status 1 or 5 and content_type
            // 2. book_order_type is 1 when order_platform is 3 and 2 otherwise, and deposit is net
            // of refunds. These aliases are the ones GetCurrentTableHasReservation(DataTable)
            // reads.
            string sql = $@"SELECT 
	tm.dining_table_id, 
	IF(oo.order_platform = 3,1,2) AS `book_order_type`,
	tm.`ol_order_id` AS book_order_id,
	oo.`people_num` AS people_num,
    bo.`expected_arrival_time` AS arrive_time,
    oo.`order_num` AS book_serial_num,
    oo.`real_name` AS book_username,
    oo.`mobile` AS book_tel,
    bo.`hold_time` AS book_cancel_date,
    ta.table_name,
    (bo.`deposit` - bo.`refund_amount`) AS `deposit`,
    staff_name AS salesman_name,
    bo.created_on,
    bo.order_status,
    oo.user_remark
	FROM `ol_book_table` tm
    INNER JOIN dining_table ta ON tm.dining_table_id=ta.dining_table_id AND ta.created_org = {ShopConfig.Instance.ShopOrg}
	INNER JOIN `ol_book` bo ON tm.`ol_order_id` = bo.`ol_order_id`
	INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
    LEFT JOIN staff s on (s.staff_id=bo.salesman_id and s.status_code=1)
    WHERE  bo.expected_arrival_time>='{timeInfo.Item2.Item1.ToString("yyyy-MM-dd HH:mm:ss")}' 
	   AND bo.status_code=1 AND bo.order_status IN (1,5) AND tm.status_code=1 AND oo.status_code=1 AND tm.created_org = {ShopConfig.Instance.ShopOrg}
	   AND bo.expected_arrival_time<='{timeInfo.Item2.Item2.ToString("yyyy-MM-dd HH:mm:ss")}'
	   AND bo.`business_timespan_id` = {timeInfo.Item1}
	   AND oo.content_type = 2 
    GROUP BY tm.dining_table_id;
";
            return sql;
        }

        /// <summary>
        /// Same columns as the business-window query, but for one table across whole days. begin is
        /// formatted to 00:00:00 and end to 23:59:59, so a single day passed as both covers that
        /// whole day. Statuses 1, 2 and 3 are included, and there is no timespan filter and no
        /// grouping.
        /// </summary>
        public string GetTableBookListByDateSql(DateTime begin, DateTime end, int tableId)
        {
            var sql = $@"SELECT 
	tm.dining_table_id, 
	IF(oo.order_platform = 3,1,2) AS `book_order_type`,
	tm.`ol_order_id` AS book_order_id,
	oo.`people_num` AS people_num,
    bo.`expected_arrival_time` AS arrive_time,
    oo.`order_num` AS book_serial_num,
    oo.`real_name` AS book_username,
    oo.`mobile` AS book_tel,
    bo.`hold_time` AS book_cancel_date,
    ta.table_name,
    (bo.`deposit` - bo.`refund_amount`) AS `deposit`,
    staff_name AS salesman_name,
    bo.created_on,
    bo.order_status,
    oo.user_remark
	FROM `ol_book_table` tm
    INNER JOIN dining_table ta ON tm.dining_table_id=ta.dining_table_id AND ta.created_org = {ShopConfig.Instance.ShopOrg}
	INNER JOIN `ol_book` bo ON tm.`ol_order_id` = bo.`ol_order_id`
	INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
    LEFT JOIN staff s on (s.staff_id=bo.salesman_id and s.status_code=1)
    WHERE  bo.expected_arrival_time between '{begin.ToString("yyyy-MM-dd 00:00:00")}' and '{end.ToString("yyyy-MM-dd 23:59:59")}'
	   AND bo.status_code=1 AND bo.order_status IN (1,2,3) AND tm.status_code=1 AND oo.status_code=1 AND tm.created_org = {ShopConfig.Instance.ShopOrg}
	   AND oo.content_type = 2 
       AND ta.dining_table_id={tableId}
";
            return sql;
        }

        /// <summary>
        /// Starts from ol_book and LEFT JOINs the table links, so bookings without an active table
        /// still appear, with null table columns. A booking on several tables yields one row per
        /// table. order_table_num counts all of that booking's ol_book_table rows for the org,
        /// whatever their status_code, and is 0 when there is no table row.
        /// </summary>
        public string GetBookListByDateSql(DateTime begin, DateTime end, int businessTimespanId, int orderStatus)
        {
            string sql = $@"SELECT 
	tm.dining_table_id, 
	IF(oo.order_platform = 3,1,2) AS `book_order_type`,
	bo.`ol_order_id` AS book_order_id,
	oo.`people_num` AS people_num,
    bo.`expected_arrival_time` AS arrive_time,
    oo.`order_num` AS book_serial_num,
    oo.`real_name` AS book_username,
    oo.`mobile` AS book_tel,
    bo.`hold_time` AS book_cancel_date,
    ta.table_name,
    (bo.`deposit` - bo.`refund_amount`) AS `deposit`,
    staff_name AS salesman_name,
    bo.created_on,
    bo.order_status,
    bo.confirmed_coming,
    oo.user_remark,
    bt.name business_timespan_name,
    (SELECT COUNT(1) FROM ol_book_table WHERE ol_order_id = tm.ol_order_id AND created_org = tm.created_org) order_table_num -- 预定餐台数量
	FROM `ol_book` bo
	INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
	LEFT JOIN `ol_book_table` tm ON tm.`ol_order_id` = bo.`ol_order_id` AND tm.status_code=1 AND tm.created_org = {ShopConfig.Instance.ShopOrg}
    LEFT JOIN dining_table ta ON tm.dining_table_id=ta.dining_table_id AND ta.created_org = {ShopConfig.Instance.ShopOrg}
    LEFT JOIN staff s on (s.staff_id=bo.salesman_id and s.status_code=1)
    LEFT JOIN business_timespan bt on bo.business_timespan_id = bt.business_timespan_id AND bt.created_org = {ShopConfig.Instance.ShopOrg}
    WHERE  bo.expected_arrival_time between '{begin.ToString("yyyy-MM-dd 00:00:00")}' and '{end.ToString("yyyy-MM-dd 23:59:59")}'
	   AND bo.status_code=1 AND bo.order_status IN (1,2,3) AND oo.status_code=1 AND bo.created_org = {ShopConfig.Instance.ShopOrg}
	   AND oo.content_type = 2 
";
            // Values of zero or below mean "no filter". A positive orderStatus outside 1–3 returns
            // nothing, because it is ANDed with order_status IN (1,2,3).
            if (orderStatus > 0)
            {
                sql += $" AND bo.order_status = {orderStatus}";
            }
            if (businessTimespanId > 0)
            {
                sql += $" AND bo.business_timespan_id = {businessTimespanId}";
            }
            return sql;
        }

        /// <summary>
        /// Counts bookings per arrival day, with book_date formatted as yyyy-MM-dd text. It uses
        /// the same filters as GetBookListByDateSql but has no table join, so each booking is
        /// counted once however many tables it holds.
        /// </summary>
        public string GetBookNumListByDateSql(DateTime begin, DateTime end, int businessTimespanId, int orderStatus)
        {
            string sql = $@"SELECT 
	DATE_FORMAT(bo.expected_arrival_time,'%Y-%m-%d') book_date,COUNT(1) num
	FROM `ol_book` bo
	INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
    WHERE  bo.expected_arrival_time between '{begin.ToString("yyyy-MM-dd 00:00:00")}' and '{end.ToString("yyyy-MM-dd 23:59:59")}'
	   AND bo.status_code=1 AND bo.order_status IN (1,2,3) AND oo.status_code=1 AND bo.created_org = {ShopConfig.Instance.ShopOrg}
	   AND oo.content_type = 2 
";
            if (orderStatus > 0)
            {
                sql += $" AND bo.order_status = {orderStatus}";
            }
            if (businessTimespanId > 0)
            {
                sql += $" AND bo.business_timespan_id = {businessTimespanId}";
            }
            // GROUP BY is appended last because the optional filters must come before it.
            sql += " GROUP BY book_date";
            return sql;
        }

        /// <summary>
        /// Builds a 90-day customer summary: total amount paid, the number of bookings and how many
        /// of them were seated, and the top 15 dishes. Both branches first collect the consumption
        /// ids of completed dine-ins (dining_order_history.order_status 99) linked to this user's
        /// online orders in this shop.
        /// </summary>
        public CustomerReservationHistoryViewModel QueryCustomerReservationHistory(int userId, OrderUserType userType)
        {
            DataSet ds = new DataSet();
            string sql;
            // The member branch also counts consumption_history rows whose member_id equals
            // userId, so a member's spending without a booking is included. Other user types are
            // counted only through the consumption ids collected from their orders.
            if (userType == OrderUserType.Member)
            {
                sql = @"
SELECT 
DISTINCT(oh.`consumption_id`)
FROM `ol_online_order` oo
INNER JOIN dining_order_history oh ON oo.`ol_order_id` = oh.`book_order_id` AND oh.status_code=1 AND oh.order_status=99
WHERE  oo.`created_org`= '{0}'
	#AND  oo.content_type = 2 
	AND oo.`status_code`=1 
	AND oo.`user_id` = '{1}'
	AND oo.`user_type`= '{2}'
";
                sql = string.Format(sql, ShopConfig.Instance.ShopOrg, userId, (int)userType);
                var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                var consumptionIds = new List<long>();
                foreach (DataRow row in dt.Rows)
                {
                    consumptionIds.Add(TryConvertUtil.ToLong(row[0], 0));
                }
                // A 0 is added when no ids were found, so the IN(...) list below is never empty;
                // an empty list would produce "IN()", which MySQL rejects as a syntax error.
                if (consumptionIds.Count == 0)
                {
                    consumptionIds.Add(0);
                }
                // Three result sets: amounts, the booking counters and the dish ranking.
                // Placeholders are {0} cutoff date, {1} shop org, {2} userId, {3} user type as int
                // and {4} the comma-joined consumption ids. success_book counts bookings with
                // order_status 3, and dishes with dish_property 2 are left out of the ranking.
                sql = @"
		#消费金额 table1
SELECT
ch.`need_pay_amount` AS amount
 FROM consumption_history ch
WHERE  (ch.`member_id` = {2} OR   ch.`consumption_id` IN({4})) AND ch.`status_code`=1 AND ch.`consumption_status`=99 AND ch.bill_date >= '{0}';
#预订次数和入座次数 table2
SELECT 
IFNULL(SUM(success_book),0) AS  success_book,
IFNULL(SUM(all_book),0) AS all_book
FROM 
(
	SELECT 
	IF(b.`order_status` = 3,1,0) AS success_book,
	1 AS all_book
	FROM `ol_online_order` oo
	INNER JOIN `ol_book` b ON oo.`ol_order_id`=b.`ol_order_id` AND b.`status_code`=1
	WHERE 
	oo.`created_org`= '{1}'
	AND  oo.content_type = 2 
	AND oo.`status_code`=1 
	AND oo.`user_id` = '{2}'
	AND oo.`user_type`= '{3}'
    AND b.expected_arrival_time >= '{0}'
) AS t1;
#消费商品排行 table3
SELECT 
dh.dish_id,
SUM(dh.`dish_num`) AS dish_num
FROM consumption_history ch
INNER JOIN dining_order_history oh ON ch.consumption_id = oh.consumption_id AND oh.status_code=1
INNER JOIN order_dish_history dh ON oh.order_id = dh.dining_order_id AND dh.status_code=1
WHERE (ch.`member_id` = '{2}' OR  ch.`consumption_id` IN({4})) AND ch.`status_code`=1 AND ch.`consumption_status`=99 AND ch.bill_date >= '{0}'
AND dh.`dish_property` <> 2
GROUP BY dh.dish_id
ORDER BY dish_num DESC
LIMIT 15; 
                ";
                // The cutoff is midnight of the RMSDateTime date 90 days ago, so it filters both
                // bill_date and expected_arrival_time.
                sql = string.Format(sql, RMSDateTime.Now.Date.AddDays(-90).ToShortDateString(), ShopConfig.Instance.ShopOrg, userId, (int)userType, string.Join(",", consumptionIds));
                ds = DbUtil.DataManager.IData.ExecuteDataSet(sql, false);
            }
            else
            {
                // Same consumption-id lookup as the member branch; only the queries that follow
                // differ.
                sql = @"
SELECT 
DISTINCT(oh.`consumption_id`)
FROM `ol_online_order` oo
INNER JOIN dining_order_history oh ON oo.`ol_order_id` = oh.`book_order_id` AND oh.status_code=1 AND oh.order_status=99
WHERE  oo.`created_org`= '{0}'
	#AND  oo.content_type = 2 
	AND oo.`status_code`=1 
	AND oo.`user_id` = '{1}'
	AND oo.`user_type`= '{2}'
";
                sql = string.Format(sql, ShopConfig.Instance.ShopOrg, userId, (int)userType);
                var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
                var consumptionIds = new List<long>();
                foreach (DataRow row in dt.Rows)
                {
                    consumptionIds.Add(TryConvertUtil.ToLong(row[0], 0));
                }
                if (consumptionIds.Count == 0)
                {
                    consumptionIds.Add(0);
                }
                // Unlike the member branch, the amounts and the dish ranking match only the
                // collected consumption ids, with no member_id alternative; the booking counters
                // are the same.
                sql = @"
#订单金额 table1
SELECT
ch.`need_pay_amount` AS amount
 FROM consumption_history ch
WHERE  
ch.`status_code`=1 
AND ch.`consumption_status`=99 
AND ch.bill_date >= '{0}'
AND ch.`consumption_id` IN({4});
#预订次数和入座次数 table2
SELECT 
IFNULL(SUM(success_book),0) AS  success_book,
IFNULL(SUM(all_book),0) AS all_book
FROM 
(
	SELECT 
	IF(b.`order_status` = 3,1,0) AS success_book,
	1 AS all_book
	FROM `ol_online_order` oo
	INNER JOIN `ol_book` b ON oo.`ol_order_id`=b.`ol_order_id` AND b.`status_code`=1
	WHERE 
	oo.`created_org`= '{1}'
	AND  oo.content_type = 2 
	AND oo.`status_code`=1 
	AND oo.`user_id` = '{2}'
	AND oo.`user_type`= '{3}'
    AND b.expected_arrival_time >= '{0}'
) AS t1;
#消费商品排行 table3
SELECT 
dh.dish_id,
SUM(dh.`dish_num`) AS dish_num
FROM consumption_history ch
INNER JOIN dining_order_history oh ON ch.consumption_id = oh.consumption_id AND oh.status_code=1
INNER JOIN order_dish_history dh ON oh.order_id = dh.dining_order_id AND dh.status_code=1
WHERE 
ch.`status_code`=1 
AND ch.`consumption_status`=99 AND ch.bill_date >= '{0}'
AND dh.`dish_property` <> 2
AND ch.`consumption_id` IN({4})
GROUP BY dh.dish_id
ORDER BY dish_num DESC
LIMIT 15;";
                sql = string.Format(sql, RMSDateTime.Now.Date.AddDays(-90).ToShortDateString(), ShopConfig.Instance.ShopOrg, userId, (int)userType, string.Join(",", consumptionIds));
                ds = DbUtil.DataManager.IData.ExecuteDataSet(sql, false);
            }

            var customerReservationHistory = new CustomerReservationHistoryViewModel();


            // Tables are read by position, in the order the statements appear in the batch above.
            DataTable amountDataTable = ds.Tables[0];
            DataTable orderTimesDataTable = ds.Tables[1];
            DataTable productRankDataTable = ds.Tables[2];

            // Adds up the amount column across all rows; for example, rows of 120.5 and 79.5 give
            // 200, and no rows give 0.
            customerReservationHistory.ConsumptionAmount = TryConvertUtil.ToDecimal(amountDataTable.AsEnumerable().Sum(dr => TryConvertUtil.ToDecimal(dr[0])));
            // An aggregate with no GROUP BY always returns one row, and IFNULL turns an empty set
            // into zeros, so Rows[0] exists. Column 0 is seated bookings and column 1 is all
            // bookings; for example, 5 bookings with 3 in status 3 give 3 and 5.
            customerReservationHistory.ReservationConsumptionTimes = TryConvertUtil.ToInt(orderTimesDataTable.Rows[0][0]);
            customerReservationHistory.ReservationTimes = TryConvertUtil.ToInt(orderTimesDataTable.Rows[0][1]);

            customerReservationHistory.Dishes = new List<CustomerReservationHistoryViewModel.ReservationConsumptionDish>();

            // Rows arrive already ranked by total quantity descending, capped at 15. Each dish
            // name is looked up through DishBiz, and an unknown dish gets an empty name.
            foreach (DataRow row in productRankDataTable.Rows)
            {
                var dish = new CustomerReservationHistoryViewModel.ReservationConsumptionDish();
                var info = DishBiz.Instance.GetDish(TryConvertUtil.ToInt(row[0]));
                dish.DishName = (info == null) ? "" : info.DishName;
                dish.DishNum = TryConvertUtil.ToDecimal(row[1]);
                customerReservationHistory.Dishes.Add(dish);
            }

            return customerReservationHistory;
        }

        /// <summary>
        /// 获取当前时间段的已预定的餐台列表
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public List<ReservationOrder> GetCurrentTableHasReservation(DateTime time)
        {
            // Runs the business-window query for the given time and maps it with the shared
            // base-column mapper.
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(GetCurrentTableHasReservationSql(time), false);
            return GetCurrentTableHasReservation(table);
        }

        /// <summary>
        /// Uses the base mapper because this query selects the same aliases as the business-window
        /// query.
        /// </summary>
        public List<ReservationOrder> GetTableBookListByDate(DateTime begin, DateTime end, int tableId)
        {
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(GetTableBookListByDateSql(begin, end, tableId), false);
            return GetCurrentTableHasReservation(table);
        }

        /// <summary>
        /// Uses the extended mapper because this query also returns business_timespan_name,
        /// order_table_num and confirmed_coming.
        /// </summary>
        public List<ReservationOrder> GetBookListByDate(DTO.API.FindBookOrderListQueryModel query)
        {
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(GetBookListByDateSql(query.BeginDate, query.EndDate, query.BusinessTimespanId, query.OrderStatus), false);
            return GetCurrentBookTableHasReservation(table);
        }

        /// <summary>
        /// Maps per-day booking counts; days with no bookings are absent from the result rather
        /// than shown as zero.
        /// </summary>
        public List<BookNumListViewModel> GetBookNumListByDate(DTO.API.FindBookOrderListQueryModel query)
        {
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(GetBookNumListByDateSql(query.BeginDate, query.EndDate, query.BusinessTimespanId, query.OrderStatus), false);
            return GetCurrentBookNumListHasReservation(table);
        }

        /// <summary>
        /// 获取当前时间段的已预定的餐台列表
        /// </summary>
        /// <returns></returns>
        public List<ReservationOrder> GetCurrentTableHasReservation()
        {
            // Convenience overload that uses the business clock (RMSDateTime.Now) rather than the
            // machine clock.
            return GetCurrentTableHasReservation(RMSDateTime.Now);
        }

        /// <summary>
        /// Mapper for queries that select the base column set. Reading an alias the query did not
        /// select throws an ArgumentException from the DataRow indexer. ToString on a DBNull value
        /// gives an empty string, so null text columns become "". BookOrderType is cast from the 1
        /// or 2 computed in SQL.
        /// </summary>
        public List<ReservationOrder> GetCurrentTableHasReservation(DataTable table)
        {
            var list = new List<ReservationOrder>();
            foreach (DataRow row in table.Rows)
            {
                list.Add(new ReservationOrder()
                {
                    ArriveTime = TryConvertUtil.ToDateTime(row["arrive_time"]),
                    TableId = TryConvertUtil.ToInt(row["dining_table_id"], 0),
                    PeopleNum = TryConvertUtil.ToInt(row["people_num"], 0),
                    BookOrderId = TryConvertUtil.ToInt(row["book_order_id"], 0),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(row["book_order_type"], 0),
                    BookSerial = row["book_serial_num"].ToString(),
                    CancelTime = TryConvertUtil.ToDateTime(row["book_cancel_date"]),
                    CustomerName = row["book_username"].ToString(),
                    CustomerPhone = row["book_tel"].ToString(),
                    TableName = row["table_name"].ToString(),
                    Deposit = TryConvertUtil.ToDecimal(row["deposit"], 0M),
                    SalesmanName = TryConvertUtil.ToString(row["salesman_name"]),
                    CreatedOn = TryConvertUtil.ToDateTime(row["created_on"]),
                    OrderStatus = TryConvertUtil.ToInt(row["order_status"]),
                    UserRemark = TryConvertUtil.ToString(row["user_remark"])
                });
            }
            return list;
        }

        /// <summary>
        /// Same fields as the base mapper plus the timespan name, the table count and
        /// confirmed_coming. A booking without an active table arrives with null table columns
        /// here, so TableName is "", and the ids take the conversion fallback 0.
        /// </summary>
        public List<ReservationOrder> GetCurrentBookTableHasReservation(DataTable table)
        {
            var list = new List<ReservationOrder>();
            foreach (DataRow row in table.Rows)
            {
                list.Add(new ReservationOrder()
                {
                    ArriveTime = TryConvertUtil.ToDateTime(row["arrive_time"]),
                    TableId = TryConvertUtil.ToInt(row["dining_table_id"], 0),
                    PeopleNum = TryConvertUtil.ToInt(row["people_num"], 0),
                    BookOrderId = TryConvertUtil.ToInt(row["book_order_id"], 0),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(row["book_order_type"], 0),
                    BookSerial = row["book_serial_num"].ToString(),
                    CancelTime = TryConvertUtil.ToDateTime(row["book_cancel_date"]),
                    CustomerName = row["book_username"].ToString(),
                    CustomerPhone = row["book_tel"].ToString(),
                    TableName = row["table_name"].ToString(),
                    Deposit = TryConvertUtil.ToDecimal(row["deposit"], 0M),
                    SalesmanName = TryConvertUtil.ToString(row["salesman_name"]),
                    CreatedOn = TryConvertUtil.ToDateTime(row["created_on"]),
                    OrderStatus = TryConvertUtil.ToInt(row["order_status"]),
                    UserRemark = TryConvertUtil.ToString(row["user_remark"]),
                    BusinessTimespanName = row["business_timespan_name"].ToString(),
                    OrderTableNum = TryConvertUtil.ToInt(row["order_table_num"], 0),
                    ConfirmedComing = TryConvertUtil.ToInt(row["confirmed_coming"], 0)
                });
            }
            return list;
        }

        /// <summary>
        /// BookDate keeps the yyyy-MM-dd text produced by DATE_FORMAT in the SQL.
        /// </summary>
        public List<BookNumListViewModel> GetCurrentBookNumListHasReservation(DataTable table)
        {
            var list = new List<BookNumListViewModel>();
            foreach (DataRow row in table.Rows)
            {
                list.Add(new BookNumListViewModel()
                {
                    BookDate = row["book_date"].ToString(),
                    Num = TryConvertUtil.ToInt(row["num"], 0)
                });
            }
            return list;
        }

        /// <summary>
        /// 指定的“餐桌”在 “当前营业时间段”内 是否被预订了
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public bool IsBookDiningTable(int tableId)
        {
            // True only when the table is booked in the business window that contains
            // RMSDateTime.Now.
            var tableIds = GetCurrentHasReservationTableIds(RMSDateTime.Now);
            return tableIds != null && tableIds.Contains(tableId);
        }

        /// <summary>
        /// 指定的“餐桌”在 “当前营业时间段”内 是否被预订了
        /// </summary>
        /// <param name="tableIds"></param>
        /// <returns></returns>
        public bool IsBookDiningTable(List<int> tableIds)
        {
            var existsTableIds = GetCurrentHasReservationTableIds(RMSDateTime.Now);

            // True when at least one of the given ids is booked in the current window; an empty
            // list gives false. tableIds itself must not be null.
            return (existsTableIds != null) && tableIds.Exists(t => existsTableIds.Contains(t));
        }

        /// <summary>
        /// 获取线上订单的定金金额
        /// </summary>
        /// <param name="onlineOrderIds"></param>
        /// <returns></returns>
        public List<BookDepositViewModel> GetOrderDeposit(List<int> onlineOrderIds)
        {
            // Returns early for null or empty input, without touching the database and without
            // ever producing an empty IN() list.
            if (onlineOrderIds == null || onlineOrderIds.Count == 0)
                return new List<BookDepositViewModel>();

            // Returns net deposits (deposit minus refund) only for active bookings in order_status
            // 3. Ids with no such booking produce no entry, so the result can be shorter than the
            // input.
            string sql = @"SELECT 
o.`ol_order_id`, (b.`deposit` - b.`refund_amount`) AS `deposit`,IF(o.order_platform = 3,1,2) AS `book_order_type`
FROM `ol_book` b
INNER JOIN `ol_online_order` o ON  b.`ol_order_id` = o.`ol_order_id`
WHERE o.status_code = 1 AND b.status_code=1 
AND b.`ol_order_id` IN({0}) AND b.order_status = 3";
            sql = String.Format(sql, String.Join(",", onlineOrderIds));
            DataTable dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            List<BookDepositViewModel> list = new List<BookDepositViewModel>();
            foreach (DataRow row in dt.Rows)
            {
                // The source defaults to OnlineOrderSourceType.OnLine when the computed type
                // cannot be converted.
                list.Add(new BookDepositViewModel()
                {
                    Deposit = TryConvertUtil.ToDecimal(row[1], 0),
                    OlOrderId = TryConvertUtil.ToInt(row[0], 0),
                    Source = (OnlineOrderSourceType)TryConvertUtil.ToInt(row[2], (int)OnlineOrderSourceType.OnLine)
                });
            }
            return list;
        }

        public List<ReservationOrder> QueryCurrentReservationOrder()
        {
            // The window is resolved from the business clock, but the SQL's lower bound uses the
            // database's NOW() rather than the window begin.
            var timeInfo = GetBusinessTimespanInfo(RMSDateTime.Now);

            List<ReservationOrder> list = new List<ReservationOrder>();
            // One row per booking, not per table. Subquery t1 groups a booking's tables:
            // table_name is the comma-joined names, and table_id is the single table's id, or 0
            // when the booking spans several tables. Arrival runs from NOW() to the window end.
            // Placeholders: {0} timespan id, {1} shop org, {2} window end.
            string sql = @"SELECT 
	        IF(oo.order_platform = 3,1,2) AS `book_order_type`,
	        bo.`ol_order_id` AS book_order_id,
	        oo.`people_num` AS people_num,
	        bo.`expected_arrival_time` AS arrive_time,
	        oo.`order_num` AS book_serial_num,
	        oo.`real_name` AS book_username,
	        oo.`mobile` AS book_tel,
	        bo.`hold_time` AS book_cancel_date,
 	        t1.table_name AS table_name,
            t1.table_id AS table_id,
	        (bo.`deposit` - bo.`refund_amount`) AS `deposit`
	        FROM `ol_book` bo 
	        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
	        LEFT JOIN (
		        SELECT GROUP_CONCAT(ta.`table_name`) AS table_name,IF(COUNT(bt.ol_order_id)>1,0,bt.dining_table_id) AS table_id,bt.`ol_order_id`
                FROM `ol_book_table` bt
		        INNER JOIN dining_table ta ON bt.dining_table_id=ta.dining_table_id
		        INNER JOIN `ol_book` bo  ON bt.`ol_order_id` = bo.`ol_order_id`
		        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
		        WHERE  bo.expected_arrival_time>=NOW() 
                    AND bo.status_code=1 AND bo.order_status IN (1,5)  AND bt.status_code=1 AND oo.status_code=1 AND bt.created_org = {1} AND oo.created_org = {1}
	                AND bo.expected_arrival_time<='{2}'
	                AND bo.`business_timespan_id` = {0}
	                AND oo.content_type = 2 
		       GROUP BY bo.`ol_order_id`
 	        ) t1 ON bo.`ol_order_id` = t1.ol_order_id 
            WHERE  bo.expected_arrival_time>=NOW() 
	           AND bo.status_code=1 AND bo.order_status IN (1,5) AND oo.status_code=1 AND oo.created_org = {1}
	           AND bo.expected_arrival_time<='{2}'
	           AND bo.`business_timespan_id` = {0}
	           AND oo.content_type = 2";
            // Fills the three placeholders in the order the SQL uses them: timespan id, shop org,
            // window end.
            sql = string.Format(sql, timeInfo.Item1, ShopConfig.Instance.ShopOrg, timeInfo.Item2.Item2);

            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);

            foreach (DataRow row in table.Rows)
            {
                // TableId is 0 both for multi-table bookings and for bookings with no table row in
                // t1, because the LEFT JOIN leaves table_id null.
                list.Add(new ReservationOrder()
                {
                    ArriveTime = TryConvertUtil.ToDateTime(row["arrive_time"]),
                    TableId = TryConvertUtil.ToInt(row["table_id"], 0),
                    PeopleNum = TryConvertUtil.ToInt(row["people_num"], 0),
                    BookOrderId = TryConvertUtil.ToInt(row["book_order_id"], 0),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(row["book_order_type"], 0),
                    BookSerial = row["book_serial_num"].ToString(),
                    CancelTime = TryConvertUtil.ToDateTime(row["book_cancel_date"]),
                    CustomerName = row["book_username"].ToString(),
                    CustomerPhone = row["book_tel"].ToString(),
                    TableName = row["table_name"].ToString(),
                    Deposit = TryConvertUtil.ToDecimal(row["deposit"], 0M),
                });
            }

            return list;
        }

        /// <summary>
        /// Paged search. pageIndex is 1-based and becomes the LIMIT offset (pageIndex-1)*pageSize;
        /// for example, pageIndex 3 with pageSize 20 gives LIMIT 40,20. totalRecord comes from a
        /// separate COUNT query that uses the same filters.
        /// </summary>
        public List<ReservationOrderQuery> QueryReservationOrder(DateTime _beginOperationTime, DateTime _endOperationTime,
            BookStatusType currentSelectedStatus, int businessTimespanId, string key, int pageIndex, int pageSize, out int totalRecord)
        {
            List<ReservationOrderQuery> list = new List<ReservationOrderQuery>();

            ParameterCollection parameters = new ParameterCollection();
            StringBuilder whereSb = new StringBuilder();
            // whereSb holds filters on bo only. It is placed inside subquery t1 and in the outer
            // query, so the table list and the bookings are filtered the same way. The date bounds
            // are sent as parameters.
            whereSb.Append(" AND bo.expected_arrival_time BETWEEN @beginDate AND @endDate");
            parameters.Add("@beginDate", _beginOperationTime);
            parameters.Add("@endDate", _endOperationTime);
            //状态
            if (currentSelectedStatus != BookStatusType.All)
            {
                // Normal means statuses 1 and 5; any other value other than All is compared to the
                // enum's integer value.
                if (currentSelectedStatus == BookStatusType.Normal)
                {
                    whereSb.Append(" AND bo.order_status IN (1,5) ");
                }
                else
                {
                    whereSb.Append(" AND bo.order_status = " + ((int)currentSelectedStatus).ToString());
                }
            }
            //时间段
            if (businessTimespanId > 0)
            {
                whereSb.Append(" AND bo.business_timespan_id = " + businessTimespanId.ToString());
            }
            // whereSql extends whereSb with the keyword clause. That clause names t1 and s, which
            // exist only in the outer query, so it is never added inside the t1 subquery.
            string whereSql = whereSb.ToString();
            //关键字
            if (!String.IsNullOrWhiteSpace(key))
            {
                whereSql += @" AND 
                        (oo.order_num LIKE @keyword 
                         OR oo.mobile LIKE @keyword 
                         OR oo.real_name LIKE @keyword 
                         OR t1.table_name LIKE @keyword
                         OR s.staff_name LIKE @keyword)";

                // Wrapped in % for contains-matching on order number, phone, name, table names and
                // salesman name.
                parameters.Add("@keyword", "%" + key + "%");
            }
            // t1 also returns table_ids and table_count for the model. Rows are ordered by arrival
            // descending with book_id descending as a tie-breaker, so the rows on each page do not
            // shift between requests.
            string sql = @"SELECT 
	        IF(oo.order_platform = 3,1,2) AS `book_order_type`,
	        bo.`ol_order_id` AS book_order_id,
	        oo.`people_num` AS people_num,
	        bo.`expected_arrival_time` AS arrive_time,
	        oo.`order_num` AS book_serial_num,
	        oo.`real_name` AS book_username,
	        oo.`mobile` AS book_tel,
            oo.user_type as user_type,
            oo.`sex`,
	        bo.`hold_time` AS book_cancel_date,
            bo.`cancel_type` AS cancel_type,
 	        t1.table_name AS table_name,
            t1.table_ids AS table_ids,
            t1.table_id AS table_id,
            t1.table_count,
	        (bo.`deposit` - bo.`refund_amount`) AS `deposit`,
            s.staff_name AS sale_man,
            bo.`deposit` AS pay_deposit,
            bo.`refund_amount` AS returned_deposit,
            bo.order_status,
            bo.confirmed_coming,
            oo.user_remark as memo
	        FROM `ol_book` bo 
	        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
	        LEFT JOIN (
		        SELECT GROUP_CONCAT(ta.`table_name`) AS table_name,
                GROUP_CONCAT(ta.`dining_table_id`) AS table_ids,
                IF(COUNT(bt.ol_order_id)>1,0,bt.dining_table_id) AS table_id,
                bo.`ol_order_id`,
                COUNT(bt.ol_order_id) table_count
                FROM `ol_book_table` bt
		        INNER JOIN dining_table ta ON bt.dining_table_id=ta.dining_table_id
		        INNER JOIN `ol_book` bo  ON bt.`ol_order_id` = bo.`ol_order_id`
		        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
		        WHERE  bo.status_code=1 AND bt.status_code=1 AND oo.status_code=1 AND bt.created_org = {0} AND oo.created_org = {0}
	                AND oo.content_type = 2  " + whereSb.ToString() + @" 
		        GROUP BY bo.`ol_order_id`
 	        ) t1 ON bo.`ol_order_id` = t1.ol_order_id 
            LEFT JOIN staff s ON bo.salesman_id = s.staff_id
            WHERE bo.status_code=1 AND oo.status_code=1 AND oo.created_org = {0}
	           AND oo.content_type = 2 " + whereSql + @" 
               ORDER BY bo.expected_arrival_time DESC,bo.book_id DESC
limit {1},{2}";
            // Mirrors the main query's joins and filters so totalRecord matches the rows that
            // paging steps through. Its t1 keeps table_name because the keyword filter can refer
            // to t1.table_name.
            string sqlTotalRecord = @"SELECT 
	        COUNT(*)
	        FROM `ol_book` bo 
	        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
	        LEFT JOIN (
		        SELECT GROUP_CONCAT(ta.`table_name`) AS table_name,bt.`ol_order_id`
                FROM `ol_book_table` bt
		        INNER JOIN dining_table ta ON bt.dining_table_id=ta.dining_table_id
		        INNER JOIN `ol_book` bo  ON bt.`ol_order_id` = bo.`ol_order_id`
		        INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
		        WHERE   bo.status_code=1 AND bt.status_code=1 AND oo.status_code=1 AND bt.created_org = {0} AND oo.created_org = {0}
	                AND oo.content_type = 2  " + whereSb.ToString() + @" 
		        GROUP BY bt.`ol_order_id`
 	        ) t1 ON bo.`ol_order_id` = t1.ol_order_id 
            LEFT JOIN staff s ON bo.salesman_id = s.staff_id
            WHERE   bo.status_code=1 AND oo.status_code=1 AND oo.created_org = {0}
	           AND oo.content_type = 2 " + whereSql;
            // The count query has only the {0} org placeholder; the main query also takes the
            // offset and the page size.
            sqlTotalRecord = string.Format(sqlTotalRecord, ShopConfig.Instance.ShopOrg);
            sql = string.Format(sql, ShopConfig.Instance.ShopOrg, (pageIndex - 1) * pageSize, pageSize);
            // The same parameter collection serves both commands, since both contain @beginDate,
            // @endDate and, when present, @keyword.
            totalRecord = TryConvertUtil.ToInt(DbUtil.DataManager.IData.ExecuteScalar(sqlTotalRecord, parameters));
            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql, parameters, false);

            // Table and table-type lists are loaded once per call and searched in memory for each
            // row, instead of one query per row.
            var tableTypes = TableTypeBiz.Instance.FindDiningTableTypeList();
            var tables = TableBiz.Instance.FindDiningTableList();

            foreach (DataRow row in table.Rows)
            {
                // Statuses above 3 (for example 5) are shown as 1, so the model only carries 0–3;
                // any other value passes through unchanged.
                int status = TryConvertUtil.ToInt(row["order_status"], 0);
                if (status > 3)
                {
                    status = 1;
                }

                // TableIds splits the comma-joined id text, converts each part with fallback 0,
                // drops values of 0 or below and removes duplicates; for example, "12,7,12" gives
                // [12,7]. A null value becomes "" and yields an empty list.
                var model = new ReservationOrderQuery
                {
                    ArriveTime = TryConvertUtil.ToDateTime(row["arrive_time"]),
                    TableId = TryConvertUtil.ToInt(row["table_id"], 0),
                    UserType = TryConvertUtil.ToInt(row["user_type"], 0),
                    TableIds = string.IsNullOrWhiteSpace(row["table_ids"].ToString()) ? new List<int>() : row["table_ids"].ToString().Split(new[] {
                        ','
                    }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.ToInt(0)).Where(t => t > 0).Distinct().ToList(),
                    PeopleNum = TryConvertUtil.ToInt(row["people_num"], 0),
                    BookOrderId = TryConvertUtil.ToInt(row["book_order_id"], 0),
                    BookOrderType = (OnlineOrderSourceType)TryConvertUtil.ToInt(row["book_order_type"], 0),
                    BookSerial = row["book_serial_num"].ToString(),
                    CancelTime = TryConvertUtil.ToDateTime(row["book_cancel_date"]),
                    CustomerName = row["book_username"].ToString(),
                    CustomerPhone = row["book_tel"].ToString(),
                    TableName = row["table_name"].ToString(),
                    Deposit = TryConvertUtil.ToDecimal(row["deposit"], 0M),
                    IsConfirmedComing = TryConvertUtil.ToInt(row["confirmed_coming"], 0) == 1,
                    OrderStatus = (BookStatusType)status,
                    PayDeposit = TryConvertUtil.ToDecimal(row["pay_deposit"], 0M),
                    ReturnedDeposit = TryConvertUtil.ToDecimal(row["returned_deposit"], 0M),
                    SaleMan = row["sale_man"].ToString(),
                    TableCount = TryConvertUtil.ToInt(row["table_count"], 0),
                    CanceledType = (CanceledType) (TryConvertUtil.ToInt(row["cancel_type"], 0)),
                    TableTypeName = "",
                    Sex = TryConvertUtil.ToInt(row["sex"], 0),
                    Memo = row["memo"].ToString()
                };

                // The type name is resolved only for single-table bookings (TableId > 0);
                // multi-table bookings keep "".
                if (model.TableId > 0)
                {
                    var diningTable = tables.Find(o => o.DiningTableId == model.TableId);
                    if (diningTable != null)
                    {
                        var type = tableTypes.Find(o => o.DiningTableTypeId == diningTable.DiningTableTypeId);
                        model.TableTypeName = type == null ? string.Empty : type.TypeName;
                    }
                }
                list.Add(model);
            }

            return list;
        }

        #region private

        /// <summary>
        /// Private helper that returns (timespan id, (begin, end)) for the business timespan
        /// containing time.
        /// </summary>
        private Tuple<int, Tuple<DateTime, DateTime>> GetBusinessTimespanInfo(DateTime time)
        {
            var nowtime = BusinessTimeSpanBiz.Instance.GetCurrentBusinessTimespan(time);
            int businessTimspanId = 0;
            DateTime bookEndTime = DateTime.MinValue;
            DateTime bookBeginTime = DateTime.MinValue;
            if (nowtime != null)
            {
                businessTimspanId = nowtime.BusinessTimespanId;
                // Each bound is parsed from the date of time joined to the timespan's time text.
                // For example, time 22:30 in a 17:00–02:00 span gives 17:00 that day, and the end
                // becomes 02:00 of the next day when IsCrossDay is true.
                bookEndTime = DateTime.Parse(time.ToString("yyyy-MM-dd") + " " + nowtime.EndTime);
                bookBeginTime = DateTime.Parse(time.ToString("yyyy-MM-dd") + " " + nowtime.BeginTime);
                if (BusinessTimeSpanBiz.Instance.IsCrossDay(nowtime))
                {
                    bookEndTime = bookEndTime.AddDays(1);
                }
            }
            // When no timespan matches, the id is 0 and both bounds are DateTime.MinValue, so
            // callers' SQL then filters on business_timespan_id 0.
            return new Tuple<int, Tuple<DateTime, DateTime>>(businessTimspanId, new Tuple<DateTime, DateTime>(bookBeginTime, bookEndTime));
        }

        #endregion

        /// <summary>
        /// 保存预定信息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="onlineOrderId"></param>
        public void SaveReservation(ResponseBookOrderData model, int onlineOrderId, bool useTran)
        {
            // A null model is ignored. Otherwise model.Book must be non-null, because its audit
            // fields are set before anything else.
            if (model == null)
            {
                return;
            }

            // Needs ServiceContext.Current.User. ModifiedOn uses the machine clock (DateTime.Now),
            // not RMSDateTime.
            model.Book.ModifiedBy = (int)ServiceContext.Current.User.StaffId;
            model.Book.ModifiedOn = DateTime.Now;
            StringBuilder orderSql = new StringBuilder();
            // The batch replaces the order, booking, deposit and table rows first; the dish rows
            // follow after the deletes below.
            orderSql.Append(this.GetRepository<OlOnlineOrderInfo>().ConstructReplaceIntoSql(model.Order));
            orderSql.Append(this.GetRepository<OlBookInfo>().ConstructReplaceIntoSql(model.Book));
            orderSql.Append(this.GetRepository<OlBookDepositInfo>().ConstructReplaceIntoSql(model.BookDeposites));
            orderSql.Append(this.GetRepository<OlBookTableInfo>().ConstructReplaceIntoSql(model.BookTables));
            if (model.Order != null)
            {
                // Mapping rows are deleted before dish rows because they are found by joining
                // through ol_online_order_dish; with the dishes gone first, the join would match
                // nothing. The order id here comes from model.Order.OlOrderId, not from the
                // onlineOrderId parameter.
                orderSql.Append($@"DELETE d FROM `ol_online_order_dish_request_mapping` d
INNER JOIN  
(
SELECT od.ol_order_dish_id FROM `ol_online_order_dish` od 
WHERE  od.ol_order_id={model.Order.OlOrderId}
) AS t1 ON d.online_order_dish_id = t1.ol_order_dish_id;");
                orderSql.Append($"DELETE FROM ol_online_order_dish WHERE ol_order_id={model.Order.OlOrderId};");
            }

            if (model.Dishes != null)
            {
                // Each dish is written with its sub-dishes and cooking requests after the deletes,
                // so the stored set ends up equal to model.Dishes.
                model.Dishes.ForEach(o =>
                {
                    orderSql.Append(this.GetRepository<OlOnlineOrderDishInfo>().ConstructReplaceIntoSql(o.Dish));
                    orderSql.Append(this.GetRepository<OlOnlineOrderDishInfo>().ConstructReplaceIntoSql(o.SubDishs));
                    orderSql.Append(this.GetRepository<OlOnlineOrderDishRequestMappingInfo>().ConstructReplaceIntoSql(o.DishRequests));
                });
            }

            // When no SQL was built, nothing runs at all, including FlushBookTableInfo.
            if (!String.IsNullOrWhiteSpace(orderSql.ToString()))
            {
                try
                {
                    // With useTran false, no transaction is opened here, so the flush and the
                    // batch are atomic only if the caller already runs inside one.
                    if (useTran)
                    {
                        DbUtil.DataManager.BeginTransaction();
                    }
                    // Runs before the batch: every existing table link for onlineOrderId is set
                    // inactive, and the batch then rewrites the links in model.BookTables with
                    // whatever status the model carries.
                    FlushBookTableInfo(onlineOrderId);
                    DbUtil.DataManager.IData.ExecuteNonQuery(orderSql.ToString());
                    if (useTran)
                    {
                        DbUtil.DataManager.CommitTransaction();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, rolled back only if this method opened the transaction,
                    // and then rethrown to the caller.
                    LogUtil.Error("保存预订error", ex);
                    if (useTran)
                    {
                        DbUtil.DataManager.RollbackTransaction();
                    }
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 刷新线上订单原来的餐台信息
        /// </summary>
        /// <param name="olOrderId"></param>
        public void FlushBookTableInfo(int olOrderId)
        {
            // 线上订单预定餐台只允许存在一条有效数据
            string sql = $"UPDATE `ol_book_table` SET status_code=0 WHERE ol_order_id={olOrderId}";
            // Marks every ol_book_table row of the order inactive (status_code=0) without deleting
            // any. The current links must be written afterwards, as SaveReservation does within
            // the same optional transaction.
            DbUtil.DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 预订菜品导出
        /// </summary>
        /// <param name="_beginOperationTime"></param>
        /// <param name="_endOperationTime"></param>
        /// <param name="currentSelectedStatus"></param>
        /// <param name="businessTimespanId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<BookOrderDish> BookOrderDishExport(DateTime _beginOperationTime, DateTime _endOperationTime,
            BookStatusType currentSelectedStatus, int businessTimespanId, string key)
        {
            // Totals dish quantities over the bookings that the QueryReservationOrder filters
            // select, grouped by dish id, dish name and portion name. Only active dish rows of
            // this shop are counted, and rows with dish_property 5 are excluded.
            List<BookOrderDish> list = new List<BookOrderDish>();

            ParameterCollection parameters = new ParameterCollection();
            StringBuilder whereSb = new StringBuilder();
            // Built exactly as in QueryReservationOrder; keep the two in step so the export covers
            // the same bookings as the list.
            whereSb.Append(" AND bo.expected_arrival_time BETWEEN @beginDate AND @endDate");
            parameters.Add("@beginDate", _beginOperationTime);
            parameters.Add("@endDate", _endOperationTime);
            //状态
            if (currentSelectedStatus != BookStatusType.All)
            {
                if (currentSelectedStatus == BookStatusType.Normal)
                {
                    whereSb.Append(" AND bo.order_status IN (1,5) ");
                }
                else
                {
                    whereSb.Append(" AND bo.order_status = " + ((int)currentSelectedStatus).ToString());
                }
            }
            //时间段
            if (businessTimespanId > 0)
            {
                whereSb.Append(" AND bo.business_timespan_id = " + businessTimespanId.ToString());
            }
            string whereSql = whereSb.ToString();
            //关键字
            if (!String.IsNullOrWhiteSpace(key))
            {
                whereSql += @" AND 
                        (oo.order_num LIKE @keyword 
                         OR oo.mobile LIKE @keyword 
                         OR oo.real_name LIKE @keyword 
                         OR t1.table_name LIKE @keyword
                         OR s.staff_name LIKE @keyword)";

                parameters.Add("@keyword", "%" + key + "%");
            }
            // The inner subquery selects matching booking ids, and t1 and s are kept so the
            // keyword clause can refer to them. The INNER JOIN on dish_portions drops dish rows
            // whose unit_id has no portion row.
            string sql = @"SELECT dish_id,dish_name,p.dish_portions_name as unit_name,SUM(dish_num) dish_num FROM `ol_online_order_dish` d 
                    INNER JOIN `dish_portions` p ON d.unit_id=p.dish_portions_id
                    INNER JOIN (
                    SELECT bo.ol_order_id FROM `ol_book` bo 
	                    INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
	                    LEFT JOIN (
		                    SELECT GROUP_CONCAT(ta.`table_name`) AS table_name,
	                    IF(COUNT(bt.ol_order_id)>1,0,bt.dining_table_id) AS table_id,
	                    bo.`ol_order_id`,
	                    COUNT(bt.ol_order_id) table_count
	                    FROM `ol_book_table` bt
		                    INNER JOIN dining_table ta ON bt.dining_table_id=ta.dining_table_id
		                    INNER JOIN `ol_book` bo  ON bt.`ol_order_id` = bo.`ol_order_id`
		                    INNER JOIN `ol_online_order` oo ON oo.`ol_order_id` = bo.`ol_order_id`
		                    WHERE  bo.status_code=1 AND bt.status_code=1 AND oo.status_code=1 AND bt.created_org = {0} AND oo.created_org = {0}
		                    AND oo.content_type = 2 " + whereSb.ToString() + @" 
		                    GROUP BY bo.`ol_order_id`
	                    ) t1 ON bo.`ol_order_id` = t1.ol_order_id 
                        LEFT JOIN staff s ON bo.salesman_id = s.staff_id
                        WHERE bo.status_code=1 AND oo.status_code=1 AND oo.created_org = {0}
	                       AND oo.content_type = 2 " + whereSql + @"
                    )tb ON d.ol_order_id=tb.ol_order_id
                    WHERE d.status_code=1 AND d.created_org={0} and d.dish_property<>5
                    GROUP BY dish_id,dish_name,p.dish_portions_name";
            // Only {0} (shop org) appears in this query; the filter values travel as parameters.
            sql = string.Format(sql, ShopConfig.Instance.ShopOrg);

            DataTable table = DbUtil.DataManager.IData.ExecuteDataTable(sql, parameters, false);

            foreach (DataRow row in table.Rows)
            {
                // DishId has no fallback given; DishNum is the summed dish_num, with 0 as its
                // fallback.
                var model = new BookOrderDish()
                {
                    DishId = TryConvertUtil.ToInt(row["dish_id"]),
                    DishName = row["dish_name"].ToString(),
                    UnitName = row["unit_name"].ToString(),
                    DishNum= TryConvertUtil.ToDecimal(row["dish_num"], 0M),
                };

                list.Add(model);
            }

            return list;
        }

    }
}
