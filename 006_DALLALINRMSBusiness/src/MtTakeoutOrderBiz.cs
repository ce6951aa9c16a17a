/*
 * Reads and writes mt takeout order rows, and builds one paged list of takeout orders drawn from
 * six platform tables. Single-order lookups use the platform order id, with a row-locking variant,
 * or the linked dining order id. Create and Update pass rows straight to the repository.
 * QueryDeliveryTimeByIds turns stored integer stamps into delivery times per dining order. FindAll
 * builds a separate WHERE clause for each table from the same filters, stacks the tables into one
 * ordered, paged query and runs a matching count query for the total.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 美团外卖订单管理
    /// </summary>
    public class MtTakeoutOrderBiz : BaseBiz
    {
        /// <summary>
        /// Shared instance, built on the first read of Instance; the private constructor leaves
        /// Instance as the only way to obtain one.
        /// </summary>
        private static MtTakeoutOrderBiz _instance = null;

        private static readonly object obj = new object();

        public static MtTakeoutOrderBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (obj)
                    {
                        // Checked again inside the lock because two threads can both pass the
                        // outer check; only the first one creates the instance.
                        if (_instance == null)
                        {
                            _instance = new MtTakeoutOrderBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        private MtTakeoutOrderBiz()
        {
        }

        public MtTakeoutOrderInfo GetByMtOrderId(long orderId)
        {
            var conditions = new ConditionCollection();
            // Matches on MtOrderId; yields null when no row matches.
            conditions.Add(new Condition("MtOrderId", orderId));
            return this.GetRepository<MtTakeoutOrderInfo>().GetModel(conditions);
        }

        public MtTakeoutOrderInfo GetByMtOrderIdForUpdate(long orderId)
        {
            // FOR UPDATE locks the matched row only while a transaction is open, so callers
            // wanting the lock must begin one first; only rows with status_code=1 are returned.
            var sql = string.Format("SELECT * FROM mt_takeout_order WHERE status_code=1 AND mt_order_id={0} FOR UPDATE;", orderId);
            var dt = DataManager.IData.ExecuteDataTable(sql);
            // The first matched row is mapped to the model; no rows returns null.
            if (dt.Rows.Count > 0)
            {
                return this.GetRepository<MtTakeoutOrderInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 根据RMS订单Id获取订单信息
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public MtTakeoutOrderInfo GetByRMSOrderId(long orderId)
        {
            var conditions = new ConditionCollection();
            // Finds the mt order by its link to the dining order; yields null when none matches.
            conditions.Add(new Condition("DiningOrderId", orderId));
            return this.GetRepository<MtTakeoutOrderInfo>().GetModel(conditions);
        }

        public void Create(MtTakeoutOrderInfo order)
        {
            this.GetRepository<MtTakeoutOrderInfo>().Create(order);
        }


        /// <summary>
        /// 批量查询配送时间
        /// </summary>
        /// <param name="mtTakeoutOrderIds"></param>
        /// <returns></returns>
        public Dictionary<long, DateTime> QueryDeliveryTimeByIds(List<long> mtTakeoutOrderIds)
        {
            // Null or empty input returns null, not an empty dictionary.
            if (mtTakeoutOrderIds == null || mtTakeoutOrderIds.Count == 0) { return null; }
            var sql = "SELECT dining_order_id,delivery_time,pick_type FROM mt_takeout_order " +
                                                "WHERE dining_order_id IN (" + string.Join(",", mtTakeoutOrderIds) + ")";
            var d = new Dictionary<long, DateTime>();
            DataManager
                .IData
                .ExecuteDataTable(sql)
                .AsEnumerable()
                .Select(dr => new { orderId = TryConvertUtil.ToLong(dr[0], 0), time = TryConvertUtil.ToInt(dr[1]), pickType = TryConvertUtil.ToInt(dr[2]) })
                .ToList()
                .ForEach(t =>
                {
                    // When several rows share a dining order id, only the first row read is kept.
                    if (!d.ContainsKey(t.orderId))
                    {
                        // A pick_type of 1 maps to Consts.NullDateTime whatever the stored time.
                        if (t.pickType == 1)
                        {
                            d[t.orderId] = Consts.NullDateTime;
                        }
                        else
                        {
                            // A zero stamp becomes DateTime.MinValue; any other stamp is converted
                            // by DateTimeUtil.GetDateTime.
                            d[t.orderId] = t.time == 0 ? DateTime.MinValue : DateTimeUtil.GetDateTime(t.time);
                        }
                    }
                });

            return d;
        }

        /// <summary>
        /// 更新订单
        /// </summary>
        /// <param name="order"></param>
        /// <param name="fileds"></param>
        public void Update(MtTakeoutOrderInfo order, string fileds)
        {
            // The field string goes to the repository's Update unchanged.
            this.GetRepository<MtTakeoutOrderInfo>().Update(order, fileds);
        }
        /// <summary>
        /// 查询所有第三方外卖订单
        /// </summary>
        /// <param name="orderStatus"></param>
        /// <param name="payType"></param>
        /// <param name="begin"></param>
        /// <param name="end"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        public List<ThirdTakeoutOrderViewModel> FindAll(ThirdTakeoutPayType? payType, ThirdTakeoutOrderStatus? orderStatus, DateTime begin, DateTime end, int pageSize, int pageIndex, out int recordCount)
        {
            // A page index of zero or below is treated as the first page.
            if (pageIndex <= 0)
            {
                pageIndex = 1;
            }

            // One WHERE clause per table, each built from the same filters but written against
            // that table's own columns and codes.
            StringBuilder sql_mt = new StringBuilder();
            StringBuilder sql_elm = new StringBuilder();
            StringBuilder sql_cd = new StringBuilder();
            StringBuilder sql_weMall = new StringBuilder();
            StringBuilder sql_douyin = new StringBuilder();
            StringBuilder sql_jd = new StringBuilder();

            #region mt
            // The mt table keeps send time as a number, so both bounds go through GetTimeStamp,
            // and both are exclusive here. The other tables use inclusive bounds.
            sql_mt.AppendFormat(" order_send_time>{0} AND order_send_time<{1} ", DateTimeUtil.GetTimeStamp(begin), DateTimeUtil.GetTimeStamp(end));
            if (payType != null)
            {
                // The enum's integer value is compared directly with pay_type.
                sql_mt.Append($" AND pay_type={(int)payType}");
            }
            if (orderStatus != null)
            {
                sql_mt.Append($" AND order_status={(int)orderStatus}");
            }
            #endregion

            #region elm
            // The other five tables compare formatted datetime strings, with both ends inclusive.
            sql_elm.AppendFormat(" createdAt>='{0}' AND createdAt<='{1}' ", begin.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            if (payType != null)
            {
                // payType maps onto onlinePaid: PayOnline gives 1 and any other value gives 0.
                if (payType == ThirdTakeoutPayType.PayOnline)
                {
                    sql_elm.Append(" AND onlinePaid=1");
                }
                else
                {
                    sql_elm.Append(" AND onlinePaid=0");
                }
            }
            if (orderStatus != null)
            {
                sql_elm.Append($" AND order_status={(int)orderStatus}");
            }
            #endregion

            #region cd
            sql_cd.AppendFormat(" created_on>='{0}' AND created_on<='{1}' ", begin.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            if (payType != null)
            {
                if (payType == ThirdTakeoutPayType.PayOnline)
                {
                    // For cd, PayOnline maps to payType 2 and any other value maps to 1.
                    sql_cd.Append(" AND payType=2");
                }
                else
                {
                    sql_cd.Append(" AND payType=1");
                }
            }
            if (orderStatus != null)
            {
                // On cd, DoneOrder matches that status or any higher rms_order_status. Other
                // statuses must match exactly; e.g. if DoneOrder were 4, rows with 4 or 5 would
                // both match.
                if (orderStatus == ThirdTakeoutOrderStatus.DoneOrder)
                {
                    sql_cd.Append($" AND rms_order_status>={(int)orderStatus}");
                }
                else
                {
                    sql_cd.Append($" AND rms_order_status={(int)orderStatus}");
                }
            }
            #endregion

            #region wemall
            sql_weMall.AppendFormat(" created_on>='{0}' AND created_on<='{1}' ", begin.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            // wemall ignores payType and is filtered only by time and status, with the same
            // DoneOrder rule as cd.
            if (orderStatus != null)
            {
                if (orderStatus == ThirdTakeoutOrderStatus.DoneOrder)
                {
                    sql_weMall.Append($" AND rms_order_status>={(int)orderStatus}");
                }
                else
                {
                    sql_weMall.Append($" AND rms_order_status={(int)orderStatus}");
                }
            }
            #endregion

            #region rds
            // douyin is filtered by time and exact order_status only; payType is not applied.
            sql_douyin.AppendFormat(" created_on>='{0}' AND created_on<='{1}' ", begin.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            if (orderStatus != null)
            {
                sql_douyin.Append($" AND order_status={(int)orderStatus}");
            }

            #endregion

            #region jd
            sql_jd.AppendFormat(" created_on>='{0}' AND created_on<='{1}' ", begin.ToString("yyyy-MM-dd HH:mm:ss"), end.ToString("yyyy-MM-dd HH:mm:ss"));
            if (payType != null)
            {
                if (payType == ThirdTakeoutPayType.PayOnline)
                {
                    sql_jd.Append($" AND order_pay_type=4"); // 在线支付 4
                }
                else
                {
                    sql_jd.Append($" AND order_pay_type=1"); // 货到付款 1
                }
            }
            if (orderStatus != null)
            {
                // jd keeps its status in takeout_order_status, compared exactly.
                sql_jd.Append($" AND takeout_order_status={(int)orderStatus}");
            }

            #endregion

            // Each branch renames its columns to one shared set so UNION ALL can stack them.
            // order_time is numeric in every branch, with datetime columns passed through
            // UNIX_TIMESTAMP and nulls turned to 0, so the final ORDER BY sorts all platforms
            // together. third_takeout_type and plaft_form are fixed per table, except for cd,
            // whose type is derived from fromType.
            var format = @"SELECT
*
FROM
(
SELECT `takeout_order_id` AS order_id,
`recipient_address` AS `recipient_address`,
`order_status` AS `order_status`,
`total_amount` AS `total_amount`,
order_send_time AS order_time,
day_seq AS day_seq,
CONCAT(mt_order_id,'') AS third_order_id,
1 AS third_takeout_type,
1 AS plaft_form,
dining_order_id as  dining_order_id
FROM `mt_takeout_order`
WHERE {0}
UNION ALL
SELECT `takeout_order_id` AS order_id,
deliveryPoiAddress AS recipient_address,
`order_status` AS `order_status`,
totalPrice AS total_amount,
IFNULL(UNIX_TIMESTAMP(createdAt), 0) AS order_time,
daySn AS day_seq,
`id` AS third_order_id,
2 AS third_takeout_type,
2 AS plaft_form,
dining_order_id as  dining_order_id
FROM `elm_takeout_order` 
WHERE {1}
UNION ALL
SELECT
takeout_order_id AS order_id,
address AS recipient_address,
`rms_order_status` AS `order_status`,
`price` AS total_amount,
IFNULL(UNIX_TIMESTAMP(`orderDate`), 0) AS order_time,
thirdSn AS day_seq,
`orderId` AS third_order_id,
(CASE fromType
WHEN 21 THEN 1
WHEN 31 THEN 1
WHEN 20 THEN 2
ELSE 3 END)  AS third_takeout_type,
3 AS plaft_form,
dining_order_id as  dining_order_id
FROM cd_takeout_order
WHERE {2}
UNION ALL
SELECT
takeout_order_id AS order_id,
address AS recipient_address,
`rms_order_status` AS `order_status`,
`payable` AS total_amount,
IFNULL(UNIX_TIMESTAMP(`pay_time`), 0) AS order_time,
daysn AS day_seq,
`order_id` AS third_order_id,
8 AS third_takeout_type,
8 AS plaft_form,
dining_order_id as  dining_order_id
FROM wemall_takeout_order
WHERE {3}
UNION ALL
SELECT `takeout_order_id` AS order_id,
CONCAT(province,city,district,location_address) AS recipient_address,
`order_status` AS `order_status`,
pay_amount AS total_amount,
IFNULL(UNIX_TIMESTAMP(created_on), 0) AS order_time,
shop_number AS day_seq,
`order_id` AS third_order_id,
9 AS third_takeout_type,
9 AS plaft_form,
dining_order_id as  dining_order_id
FROM `douyin_takeout_order` 
WHERE {4}
UNION ALL
SELECT `takeout_order_id` AS order_id,
buyer_full_address AS recipient_address,
`takeout_order_status` AS `order_status`,
order_buyer_payable_money AS total_amount,
IFNULL(UNIX_TIMESTAMP(order_start_time), 0) AS order_time,
order_num AS day_seq,
`jd_order_id` AS third_order_id,
10 AS third_takeout_type,
10 AS plaft_form,
dining_order_id as  dining_order_id
FROM `jd_takeout_order` 
WHERE {5}
) AS t1
ORDER BY t1.order_time DESC
";

            // Uses the same six WHERE clauses as the list query, so the summed per-table counts
            // equal the number of rows the list can page through.
            var countSql = @"SELECT
SUM(order_count)
FROM
(
SELECT COUNT(*) AS order_count
FROM `mt_takeout_order`
WHERE {0}
UNION ALL
SELECT COUNT(*) AS order_count
FROM `elm_takeout_order` 
WHERE {1}
UNION ALL 
SELECT
 COUNT(*) AS order_count
FROM cd_takeout_order
WHERE {2}
UNION ALL 
SELECT
 COUNT(*) AS order_count
FROM wemall_takeout_order
WHERE {3}
UNION ALL
SELECT COUNT(*) AS order_count
FROM `douyin_takeout_order` 
WHERE {4}
UNION ALL
SELECT COUNT(*) AS order_count
FROM `jd_takeout_order` 
WHERE {5}
) AS t1
";
            // Both templates are filled in the same order, mt into {0} through jd into {5}.
            format = string.Format(format, sql_mt, sql_elm, sql_cd, sql_weMall, sql_douyin, sql_jd);
            countSql = string.Format(countSql, sql_mt, sql_elm, sql_cd, sql_weMall, sql_douyin, sql_jd);
            // Only the list query is paged. For example, pageIndex 3 and pageSize 20 give LIMIT
            // 40,20, applied after the ORDER BY.
            format += string.Format(" LIMIT {0},{1}", (pageIndex - 1) * pageSize, pageSize);

            var dt = DataManager.IData.ExecuteDataTable(format);
            // recordCount is the unpaged total, taken from the separate count query.
            recordCount = TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(countSql));
            var result = new List<ThirdTakeoutOrderViewModel>();
            // Rows are read by the query's column aliases, so renaming an alias in any branch
            // means renaming it here too.
            foreach (DataRow row in dt.Rows)
            {
                result.Add(new ThirdTakeoutOrderViewModel
                {
                    DaySeq = TryConvertUtil.ToInt(row["day_seq"]),
                    OrderStatus = TryConvertUtil.ToInt(row["order_status"]),
                    RecipientAddress = row["recipient_address"].ToString(),
                    OrderId = TryConvertUtil.ToInt(row["order_id"]),
                    TakeoutType = TryConvertUtil.ToInt(row["third_takeout_type"]),
                    TotalAmount = TryConvertUtil.ToDecimal(row["total_amount"]),
                    ThirdOrderId = row["third_order_id"].ToString(),
                    DiningOrderId = TryConvertUtil.ToLong(row["dining_order_id"]),
                    PlaftForm = TryConvertUtil.ToInt(row["plaft_form"])

                });
            }
            return result;
        }
    }
}
