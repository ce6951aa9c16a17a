/*
 * Reads and updates delivery slips in takeout_delivery, each tying a platform order
 * (third_order_id, told apart by third_takeout_type) to an RMS dining order. The board query joins
 * every slip to its dining order, its consumption and the platform's own order table, one UNION
 * ALL branch per platform type, and turns each row into a view model with recipient details. Other
 * methods look slips up by platform id or RMS order id, assign deliverymen, stamp start and end
 * times, and list recent type-3 orders with no settlement row. The status-changing updates also
 * set sync_status back to 0.
 */
using MySql.Data.MySqlClient;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// 堂食外卖派送单 业务层
    /// </summary>
    public class TakeoutDeliveryBiz : BaseBiz
    {
        #region 单例相关

        /// <summary>
        /// 单例静态常量
        /// </summary>
        private static readonly object obj = new object();

        /// <summary>
        /// 单例的静态字段
        /// </summary>
        private static TakeoutDeliveryBiz _instance;

        /// <summary>
        /// 单例属性
        /// </summary>
        public static TakeoutDeliveryBiz Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Same double-checked creation as the other business singletons: only the
                    // first caller that finds the field null inside the lock builds the instance.
                    lock (obj)
                    {
                        if (_instance == null)
                        {
                            _instance = new TakeoutDeliveryBiz();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 单例构造函数   
        /// </summary>
        private TakeoutDeliveryBiz()
        {
        }

        #endregion

        /// <summary>
        /// 不包括完成的
        /// </summary>
        /// <returns></returns>
        public List<TakeoutDeliveryViewModel> GetTakeoutDeliverys()
        {
            //查一天前的、
            var now = RMSDateTime.Now.AddDays(-1);
            // The format arguments give each branch its own cutoff, all measured back from
            // RMSDateTime.Now rather than from midnight: types 2, 9 and 10 use one day back, type
            // 3 uses seven days back (now minus six more days), and types 0 and 1 (the <=1 branch)
            // use two days back.
            var now2 = RMSDateTime.Now.AddDays(-2);

            // Every branch returns the same columns in the same order, as UNION ALL needs;
            // user_cancel and is_self_taken come from real columns only in the online-order branch
            // and are constant 0 in the others. is_return is 1 only when return_dish_amount is
            // nonzero and need_pay_amount is not positive: return_dish_amount 12 with
            // need_pay_amount 0 gives 1, while need_pay_amount 5 gives 0. The INNER JOINs drop
            // slips whose order, consumption or platform order row is missing.
            string sql = string.Format(@"(SELECT c.`serial_number`,
td.*,
eto.`daySn` AS num,c.`bill_date`,
eto.consignee AS recipientName,
eto.phoneList AS recipientPhone,
eto.deliveryPoiAddress AS recipientAddress,
c.consumption_status,
o.need_pay_amount,
0 as user_cancel,
if(c.return_dish_amount = 0 OR o.need_pay_amount > 0,0,1) AS is_return,
0 as is_self_taken
FROM takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `elm_takeout_order` eto ON td.third_takeout_type=2 AND td.third_order_id = eto.`id`
WHERE td.created_on >= '{0}' AND td.third_takeout_type=2  AND c.settlement_log_id = 0
)
UNION ALL 
(SELECT c.`serial_number`,
td.*,
mto.`day_seq` AS num,c.`bill_date`,
mto.recipient_name AS recipientName,
mto.recipient_phone AS recipientPhone,
mto.recipient_address AS recipientAddress,
c.consumption_status,
o.need_pay_amount,
0 as user_cancel,
if(c.return_dish_amount=0 OR  o.need_pay_amount > 0,0,1) AS is_return,
0 as is_self_taken
FROM takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `mt_takeout_order` mto ON td.third_takeout_type=3 AND td.third_order_id = mto.mt_order_id
WHERE td.created_on >= '{1}' AND td.third_takeout_type=3  AND c.settlement_log_id = 0
)
UNION ALL 
(
SELECT c.`serial_number`,
td.*,
ot.`short_order_no` AS num,c.bill_date AS `bill_date`,
ol.real_name AS recipientName,
ol.mobile AS recipientPhone,
ot.address AS recipientAddress,
c.consumption_status,
o.need_pay_amount,
ot.user_require_cancel as user_cancel,
if(c.return_dish_amount=0  OR o.need_pay_amount > 0 ,0,1) AS is_return,
ot.self_taken as is_self_taken
FROM takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `ol_online_order` ol ON ol.ol_order_id = td.third_order_id AND td.third_takeout_type<=1
INNER JOIN `ol_takeout` ot ON ol.ol_order_id = ot.ol_order_id
WHERE td.created_on >= '{2}' AND td.third_takeout_type<=1  AND c.settlement_log_id = 0
)
UNION ALL
(SELECT c.`serial_number`,
td.*,
eto.`shop_number` AS num,c.`bill_date`,
eto.receiver_name AS recipientName,
eto.receiver_phone AS recipientPhone,
CONCAT(eto.province,eto.city,eto.district,eto.location_address)AS recipientAddress,
c.consumption_status,
o.need_pay_amount,
0 as user_cancel,
if(c.return_dish_amount = 0 OR o.need_pay_amount > 0,0,1) AS is_return,
0 as is_self_taken
FROM takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `douyin_takeout_order` eto ON td.third_takeout_type=9 AND td.third_order_id = eto.`order_id`
WHERE td.created_on >= '{3}' AND td.third_takeout_type=9  AND c.settlement_log_id = 0
)
UNION ALL
(SELECT c.`serial_number`,
td.*,
eto.`order_num` AS num,c.`bill_date`,
eto.buyer_full_name AS recipientName,
eto.buyer_mobile AS recipientPhone,
buyer_full_address AS recipientAddress,
c.consumption_status,
o.need_pay_amount,
0 AS user_cancel,
IF(c.return_dish_amount = 0 OR o.need_pay_amount > 0,0,1) AS is_return,
0 AS is_self_taken
FROM takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `jd_takeout_order` eto ON td.third_takeout_type=10 AND td.third_order_id = eto.`jd_order_id`
WHERE td.created_on >= '{4}' AND td.third_takeout_type=10  AND c.settlement_log_id = 0
)
;
", now, now.AddDays(-6), now2, now, now);

            var dt = DataManager.IData.ExecuteDataTable(sql, false);
            var ds = new List<TakeoutDeliveryViewModel>();

            foreach (DataRow dr in dt.Rows)
            {
                // GetModel(dr) maps the td.* columns of this row to the slip, while the aliased
                // columns fill the view-model fields; each flag is true only when its column
                // converts to exactly 1.
                var model = new TakeoutDeliveryViewModel()
                {
                    Delivery = GetRepository<TakeoutDeliveryInfo>().GetModel(dr),
                    BillDate = dr["bill_date"].ToDateTime(),
                    SerialNumber = dr["serial_number"].ToString(),

                    Num = dr["num"].ToString(),
                    RecipientAddress = dr["recipientAddress"].ToString(),
                    RecipientName = dr["recipientName"].ToString(),
                    RecipientPhone = dr["recipientPhone"].ToString(),
                    ConsumptionStatus = dr["consumption_status"].ToInt(),//1.未转台，2.部分转台，3.已转台，4已转台但又有加菜
                    Amount = dr["need_pay_amount"].ToDecimal(),
                    IsReturn = dr["is_return"].ToInt() == 1,
                    UserCancel = dr["user_cancel"].ToInt() == 1,
                    IsSelfTaken = dr["is_self_taken"].ToInt(0) == 1
                };

                ds.Add(model);
            }

            // OrderBy is a stable sort, so slips with the same DeliveryStatus keep the order the
            // UNION returned them in, and the lowest status values come first.
            return ds.OrderBy(o => o.Delivery.DeliveryStatus).ToList();
        }

        public List<int> GetDeliveringTakeoutStaffIds(DateTime startDate)
        {
            // Lists each deliveryman id once (GROUP BY) among slips created strictly after
            // startDate with delivery_status 2; the date is written as yyyy-MM-dd HH:mm:ss so
            // MySQL compares it as a datetime.
            var sql = @"SELECT 
 deliveryman_id
 FROM `takeout_delivery` WHERE created_on>'" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + @"' AND delivery_status=2
GROUP BY  deliveryman_id ;";

            // Only the first column is read, converted to int for each row.
            return DataManager.IData.ExecuteDataTable(sql, false).AsEnumerable().Select(dr=>dr[0].ToInt()).ToList();

        }

        /// <summary>
        /// 创建堂食外卖派送单
        /// </summary>
        public void Create(TakeoutDeliveryInfo model)
        {
            // Inserts the slip as given without looking for an existing one; Exists answers that
            // question for a platform order.
            GetRepository<TakeoutDeliveryInfo>().Create(model);
        }

        /// <summary>
        /// 判断平台订单id是否已存在
        /// </summary>
        /// <param name="thirdOrderId"></param>
        /// <param name="thirdTakeoutType"></param>
        /// <returns></returns>
        public bool Exists(string thirdOrderId, int thirdTakeoutType)
        {
            // A null thirdOrderId is treated as an empty string and the id is escaped before it is
            // quoted into the SQL; the platform type is an int and goes in as is.
            string sql = $"SELECT COUNT(*) FROM takeout_delivery WHERE third_takeout_type={thirdTakeoutType} AND third_order_id='{MySqlHelper.EscapeString(thirdOrderId ?? "")}'";
            // Any count above zero gives true, so several slips for one platform order also give
            // true.
            return TryConvertUtil.ToInt(DataManager.IData.ExecuteScalar(sql)) > 0;
        }

        /// <summary>
        /// 根据id 查询单条信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TakeoutDeliveryInfo GetById(long id)
        {
            return GetRepository<TakeoutDeliveryInfo>().GetModel(id);
        }

        /// <summary>
        /// 设置派送状态
        /// </summary>
        /// <param name="deliveryId"></param>
        /// <param name="status"></param>
        public void SetDeliveryStatus(long deliveryId, int status)
        {
            // The timestamp fragment begins with a comma so it can follow sync_status in the SET
            // list; when it stays empty the update changes only the status and the sync flag.
            string time = "";
            // Status 2 stamps delivery_start_time and status 3 stamps delivery_end_time with the
            // database clock; other statuses stamp nothing. The stamp is written on every such
            // call, even when the slip already had that status.
            if (status == 2)
            {
                time = ",delivery_start_time=NOW()";
            }
            else if (status == 3)
            {
                time = ",delivery_end_time=NOW()";
            }

            // An unknown deliveryId matches no rows, so nothing changes and no error is raised.
            string sql = $"UPDATE takeout_delivery SET delivery_status={status},`sync_status`=0 {time} WHERE takeout_delivery_id={deliveryId}";
            DataManager.IData.ExecuteNonQuery(sql);
        }


        /// <summary>
        /// Sets the deliveryman and the status in one update; unlike SetDeliveryStatus it loads the
        /// slip first, so it does nothing for an unknown id and stamps a time only when the status
        /// really changes.
        /// </summary>
        public void SetDeliveryManId(long deliveryId, int deliveryManId, int status)
        {
            var delivery = GetById(deliveryId);
            if (delivery == null)
            {
                return;
            }

            string time = "";
            // Example: a slip already at status 2 called again with 2 keeps its first
            // delivery_start_time, the same slip called with 3 gets delivery_end_time, and a move
            // to any other status stamps nothing.
            if (status == 2 && delivery.DeliveryStatus != 2)
            {
                time = ",delivery_start_time=NOW()";
            }
            else if (status == 3 && delivery.DeliveryStatus != 3)
            {
                time = ",delivery_end_time=NOW()";
            }


            // deliveryman_id is always overwritten and sync_status is reset to 0.
            string sql = $"UPDATE takeout_delivery SET delivery_status={status},deliveryman_id={deliveryManId},`sync_status`=0 {time} WHERE takeout_delivery_id={deliveryId}";
            DataManager.IData.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 根据第三方订单获取堂食外卖派送单
        /// </summary>
        /// <param name="takeoutType"></param>
        /// <param name="thirdOrderId"></param>
        /// <returns></returns>
        public TakeoutDeliveryInfo GetByThirdId(int takeoutType, string thirdOrderId)
        {
            // LIMIT 1 plus FirstOrDefault gives null when the platform order has no slip; with
            // several matching slips and no ORDER BY, which one comes back is up to MySQL.
            string strSQL = $@"
SELECT * FROM takeout_delivery  cod
WHERE third_takeout_type = {takeoutType} AND third_order_id='{MySqlHelper.EscapeString(thirdOrderId)}' LIMIT 1";

            return GetRepository<TakeoutDeliveryInfo>().ListModelBySql(strSQL).FirstOrDefault();
        }


        /// <summary>
        /// 根据对象他的所有属性
        /// </summary>
        /// <param name="takeoutDelivery"></param>
        /// <param name="strCollect"></param>
        public void Update(TakeoutDeliveryInfo takeoutDelivery,string strCollect)
        {
            // strCollect is handed to the repository unchanged, and sync_status is not touched
            // here.
            GetRepository<TakeoutDeliveryInfo>().Update(takeoutDelivery, strCollect);
        }

        /// <summary>
        /// 根据RMS订单id获取堂食外卖派送单
        /// </summary>
        /// <param name="orderId"></param>
        public TakeoutDeliveryInfo GetByRMSOrderId(long orderId)
        {
            string strSQL = $@"
SELECT * FROM takeout_delivery  cod
WHERE rms_order_id = {orderId} LIMIT 1";

            // Returns null when no slip points at that RMS order.
            return GetRepository<TakeoutDeliveryInfo>().ListModelBySql(strSQL).FirstOrDefault();
        }

        /// <summary>
        /// 根据多个RMS订单id获取堂食外卖派送单
        /// </summary>
        /// <param name="orderIds"></param>
        public List<TakeoutDeliveryInfo> ListByRMSOrderId(IEnumerable<long> orderIds)
        {
            // The ids are joined with commas into the IN list; long values need no quoting.
            string strSQL = @"
SELECT * FROM takeout_delivery  cod
WHERE rms_order_id IN(" + string.Join(",", orderIds)
+ ")";

            return GetRepository<TakeoutDeliveryInfo>().ListModelBySql(strSQL);
        }

        /// <summary>
        /// 获取三天内尚未结算的美团订单id
        /// </summary>
        public List<string> GetMTNeedSettmentId()
        {
            // The LEFT JOIN with the IS NULL test keeps type-3 slips that have no
            // ol_meituan_settlement row with a matching orderId. Only slips created in the last
            // three days count, newest first, and at most 50 ids come back per call even when more
            // qualify.
            string sql = $@"SELECT third_order_id FROM `takeout_delivery` td 
	LEFT JOIN ol_meituan_settlement ms ON td.`third_order_id` = ms.orderId
	WHERE td.created_on>='{RMSDateTime.Now.AddDays(-3)}' and td.`third_takeout_type` = 3 AND  ms.orderId IS NULL
	ORDER BY td.`created_on` DESC LIMIT 50";

            var dt = DataManager.IData.ExecuteDataTable(sql);
            // Each id is read from the first column as a string.
            return dt.AsEnumerable().Select(dr => TryConvertUtil.ToString(dr[0])).ToList();
        }
    }
}
