/*
 * Reads and updates delivery records in the pos_takeout_delivery table by building SQL strings and
 * running them through the base class's Ado helpers. GetTakeoutDeliverys gathers recent unsettled
 * deliveries from four order sources, keyed by third_takeout_type, and joins them with order and
 * consumption data. It returns the rows as view models sorted by delivery status. The status
 * setters write the new status, reset sync_status to 0 and stamp a start or end time. Other
 * methods look records up by row id, third-party order id or RMS order id.
 */
using Flurl.Http;
using MySqlConnector;
using Newtonsoft.Json;
using DALLALIN.RMS.Common;
using SqlSugar;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business.Dals
{
    public class TakeoutDeliveryBusiness : BaseBusiness
    {
        public TakeoutDeliveryBusiness()
        {

        }

        /// <summary>
        /// Hands the supplied client to SetDbClient; the parameterless constructor skips this call.
        /// </summary>
        public TakeoutDeliveryBusiness(SqlSugarClient db)
        {
            SetDbClient(db);
        }

        public List<TakeoutDeliveryViewModel> GetTakeoutDeliverys()
        {
            // Each source has its own look-back window. Types 2 and 9 use one day and type 3 uses
            // seven days (beginDate.AddDays(-6)). The online branch (type <= 1) uses two days. At
            // 10:00 on day D, type 3 rows count from 10:00 on D-7.
            DateTime beginDate = RMSDateTime.Now.AddDays(-1);
            DateTime takeselfBeginDate = RMSDateTime.Now.AddDays(-2);
            // All four branches select td.* plus the same aliased columns in the same order, which
            // UNION ALL needs. Only consumptions with settlement_log_id = 0 are included.
            // is_return is 1 only when return_dish_amount is nonzero and need_pay_amount <= 0.
            // user_cancel and is_self_taken come from ol_takeout in the online branch, which reads
            // takeout_delivery, and are fixed at 0 in the others.
            string sql = $@"(SELECT c.`serial_number`,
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
FROM pos_takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `tp_elm_takeout_order` eto ON td.third_takeout_type=2 AND td.third_order_id = eto.`id`
WHERE td.created_on >= '{beginDate}' AND td.third_takeout_type=2  AND c.settlement_log_id = 0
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
FROM pos_takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `tp_mt_takeout_order` mto ON td.third_takeout_type=3 AND td.third_order_id = mto.mt_order_id
WHERE td.created_on >= '{beginDate.AddDays(-6)}' AND td.third_takeout_type=3  AND c.settlement_log_id = 0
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
WHERE td.created_on >= '{takeselfBeginDate}' AND td.third_takeout_type<=1  AND c.settlement_log_id = 0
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
FROM pos_takeout_delivery td
INNER JOIN dining_order o ON td.rms_order_id = o.`order_id`
INNER JOIN consumption c ON c.consumption_id = o.consumption_id
INNER JOIN `tp_douyin_takeout_order` eto ON td.third_takeout_type=9 AND td.third_order_id = eto.`order_id`
WHERE td.created_on >= '{beginDate}' AND td.third_takeout_type=9  AND c.settlement_log_id = 0
)
;
";
            // Each result row becomes one view model; Delivery is filled from the td.* columns,
            // the rest from the aliased columns.
            var dt = AdoGetDataTable(sql);
            List<TakeoutDeliveryViewModel> list = new List<TakeoutDeliveryViewModel>();
            foreach (DataRow dataRow in dt.Rows)
            {
                TakeoutDeliveryViewModel model = new TakeoutDeliveryViewModel
                {
                    Delivery = dataRow.ToModel<PosTakeoutDeliveryInfo>(),
                    BillDate = dataRow["bill_date"].ToDateTime(),
                    SerialNumber = dataRow["serial_number"].ToString(),
                    Num = dataRow["num"].ToString(),
                    RecipientAddress = dataRow["recipientAddress"].ToString(),
                    RecipientName = dataRow["recipientName"].ToString(),
                    RecipientPhone = dataRow["recipientPhone"].ToString(),
                    ConsumptionStatus = TryConvertUtil.ToInt(dataRow["consumption_status"]),
                    Amount = dataRow["need_pay_amount"].ToDecimal(),
                    IsReturn = dataRow["is_return"].ToInt() == 1,
                    UserCancel = dataRow["user_cancel"].ToInt() == 1,
                    IsSelfTaken = dataRow["is_self_taken"].ToInt(0) == 1,
                };
                list.Add(model);
            }
            // OrderBy is stable, so rows with equal DeliveryStatus keep their union order, with
            // type 2 rows first.
            return list.OrderBy(x => x.Delivery.DeliveryStatus).ToList();
        }

        /// <summary>
        /// Returns each deliveryman_id once (GROUP BY) for rows in delivery_status 2 created
        /// strictly after startDate. The date is formatted explicitly as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public List<int> GetDeliveringTakeoutStaffIds(DateTime startDate)
        {
            string sql = @$"SELECT 
 deliveryman_id
 FROM `pos_takeout_delivery` WHERE created_on>'" + startDate.ToString("yyyy-MM-dd HH:mm:ss") + @"' AND delivery_status=2
GROUP BY  deliveryman_id ;";
            return AdoGetDataTable(sql).AsEnumerable().Select(x => TryConvertUtil.ToInt(x[0])).ToList();
        }

        public void UpdatePosConsumptionInfo(long orderId, string serialNumber, DateTime businessDate)
        {
            // Updates every delivery row tied to the order, not just one. The serial number is
            // escaped before it goes into the string.
            string sql = $"UPDATE pos_takeout_delivery set business_date='{businessDate.ToDateTimeString()}',consumption_serial='{MySqlHelper.EscapeString(serialNumber)}' WHERE rms_order_id={orderId}";
            AdoExecuteNone(sql);
        }

        public bool Exists(string thirdOrderId, int thirdTakeoutType)
        {
            // A null thirdOrderId is matched as an empty string. A null or unconvertible count
            // falls back to 0, giving false.
            string sql = $"SELECT COUNT(*) FROM pos_takeout_delivery WHERE third_takeout_type={thirdTakeoutType} AND third_order_id='{MySqlHelper.EscapeString(thirdOrderId ?? "")}'";
            return TryConvertUtil.ToInt(AdoGetScalar(sql), 0) > 0;
        }

        public async Task<PosTakeoutDeliveryInfo> GetById(long id)
        {
            return await GetByIdAsync<PosTakeoutDeliveryInfo>(id, "");
        }

        /// <summary>
        /// Status 2 also sets delivery_start_time and status 3 sets delivery_end_time. Any other
        /// status changes only the status. The leading comma in fieldsOfTime joins it to the SET
        /// list.
        /// </summary>
        public void SetDeliveryStatus(long deliveryId, int status)
        {
            string fieldsOfTime = "";
            if (status == 2)
            {
                fieldsOfTime = ",delivery_start_time=NOW()";
            }
            else if (status == 3)
            {
                fieldsOfTime = ",delivery_end_time=NOW()";
            }
            string sql = $"UPDATE pos_takeout_delivery SET delivery_status={status},`sync_status`=0 {fieldsOfTime} WHERE id={deliveryId}";
            AdoExecuteNone(sql);
        }

        /// <summary>
        /// Loads the row first so a time is stamped only when the stored status differs. Re-sending
        /// 2 while the row is already Delivering keeps the first start time. Nothing is written
        /// when no row has deliveryId.
        /// </summary>
        public async Task SetDeliveryManId(long deliveryId, int deliveryManId, int status)
        {
            var obj = await GetById(deliveryId);
            if (obj != null)
            {
                string fieldsOfTime = "";
                if (status == 2 && obj.DeliveryStatus != (int)DeliveryStatusEnum.Delivering)
                {
                    fieldsOfTime = ",delivery_start_time=NOW()";
                }
                else if (status == 3 && obj.DeliveryStatus != (int)DeliveryStatusEnum.Yes)
                {
                    fieldsOfTime = ",delivery_end_time=NOW()";
                }
                string sql = $"UPDATE pos_takeout_delivery SET delivery_status={status},deliveryman_id={deliveryManId},`sync_status`=0 {fieldsOfTime} WHERE id={deliveryId}";
                await AdoExecuteNoneAsync(sql);
            }
        }

        public PosTakeoutDeliveryInfo GetByThirdId(int takeoutType, string thirdOrderId)
        {
            // LIMIT 1 with FirstOrDefault returns null when no row matches; if several match,
            // which one comes back is left to the database.
            string sql = $@"
SELECT * FROM pos_takeout_delivery  cod
WHERE third_takeout_type = {takeoutType} AND third_order_id='{MySqlHelper.EscapeString(thirdOrderId)}' LIMIT 1";
            return AdoSqlQuery<PosTakeoutDeliveryInfo>(sql).FirstOrDefault();
        }

        public async Task Update(PosTakeoutDeliveryInfo takeoutDelivery, string strCollect)
        {
            // strCollect is wrapped as the single element of the array UpdateAsync takes.
            await UpdateAsync<PosTakeoutDeliveryInfo>(takeoutDelivery, new string[] { strCollect });
        }

        public PosTakeoutDeliveryInfo GetByRMSOrderId(long orderId)
        {
            string sql = $@"
SELECT * FROM pos_takeout_delivery  cod
WHERE rms_order_id = {orderId} LIMIT 1";
            return AdoSqlQuery<PosTakeoutDeliveryInfo>(sql).FirstOrDefault();
        }

        public List<PosTakeoutDeliveryInfo> ListByRMSOrderId(IEnumerable<long> orderIds)
        {
            // An empty input returns an empty list without querying, which also keeps the SQL from
            // ending in an empty IN().
            if (!orderIds.Any())
            {
                return new List<PosTakeoutDeliveryInfo>();
            }
            // Ids are joined with commas, so [5, 9] becomes IN(5,9).
            string sql = @"
SELECT * FROM pos_takeout_delivery  cod
WHERE rms_order_id IN("+ string.Join(",", orderIds)+")";
            return AdoSqlQuery<PosTakeoutDeliveryInfo>(sql);
        }

        public List<string> GetMTNeedSettmentId()
        {
            // The LEFT JOIN with ms.orderId IS NULL keeps only type 3 deliveries from the last
            // three days that have no tp_meituan_settlement row. It returns at most 50 of them,
            // newest first.
            string sql = @"SELECT third_order_id FROM `pos_takeout_delivery` td 
	LEFT JOIN tp_meituan_settlement ms ON td.`third_order_id` = ms.orderId
	WHERE td.created_on>='"+ RMSDateTime.Now.AddDays(-3).ToDateTimeString() + @"' and td.`third_takeout_type` = 3 AND  ms.orderId IS NULL
	ORDER BY td.`created_on` DESC LIMIT 50";
            return AdoGetDataTable(sql).AsEnumerable().Select(x => TryConvertUtil.ToString(x[0])).ToList();
        }
    }
}
