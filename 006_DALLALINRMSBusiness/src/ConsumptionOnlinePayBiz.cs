/*
 * Reads and writes online payment orders in consumption_online_pay and their refund records in
 * consumption_online_pay_refund, as one shared instance. Queries either build a
 * ConditionCollection for the generic repository that BaseBiz supplies, or build raw SQL text and
 * run it through the repository's ListModelBySql or through DbUtil.DataManager.IData. Most lookups
 * keep only rows whose status code is normal, then narrow by pay status, pay platform, terminal,
 * order, payment or trade number. Writes create records or update only a named list of fields. The
 * scan-bar and exception queries pick rows inside time windows counted back from the current time.
 */
using Evt.Framework.Common;
using Evt.Framework.DataAccess;
using MySql.Data.MySqlClient;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.ORM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DALLALIN.RMS.Business
{
    /// <summary>
    /// All data access goes through GetRepository&lt;T&gt;() or DbUtil, and the class holds no
    /// per-call state. One instance can therefore serve every caller.
    /// </summary>
    public class ConsumptionOnlinePayBiz : BaseBiz
    {

        #region 单例
        /// <summary>
        /// 单例构造
        /// </summary>
        private static object obj = new object();
        private static ConsumptionOnlinePayBiz _instance = null;
        /// <summary>
        /// The constructor is private, so Instance is the only way to get an object of this class.
        /// </summary>
        private ConsumptionOnlinePayBiz() { }
        public static ConsumptionOnlinePayBiz Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                    lock (obj)
                    {
                        if (_instance == null)
                            _instance = new ConsumptionOnlinePayBiz();
                    }

                return _instance;
            }
        }
        #endregion

        #region 常用接口封装
        /// <summary>
        /// 获取账单当前最新的线上支付信息
        /// </summary>
        /// <param name="wholeOrderId"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetCurrentOrderOnLinePayInfo(long wholeOrderId, BarcodePayType payType)
        {
            // Keeps rows in either the Paying or the PayStart status for this order and platform.
            // The query has no ORDER BY, so when several rows match, MySQL decides which one LIMIT
            // 1 returns.
            string sql = string.Format(@"SELECT * FROM consumption_online_pay WHERE pay_status IN({0},{1}) 
AND order_whole_bill_id ='{2}' AND status_code=1 AND pay_platform='{3}' LIMIT 1"
, (int)PayStatus.Paying, (int)PayStatus.PayStart, wholeOrderId, (int)payType);

            // FirstOrDefault gives null when no row matches.
            return GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(sql)
                .FirstOrDefault();
        }

        /// <summary>
        /// 是否存在7天内线上支付(主要用于满减需求服务端主动更新价格)
        /// </summary>
        /// <returns></returns>
        public bool IsExistsOnlinePayByDate()
        {
            //获取线上支付方式
            List<int> onLinePaymentTypeIds = PaymentPatternBiz.Instance.FindAllPaymentPatternList()
                .FindAll(x => x.PaymentPatternType == (int)PaymentPatternType.ThirdPlatFormPay && new List<int>() { (int)BarcodePayType.WxBarcodePay, (int)BarcodePayType.AliBarcodePay, (int)BarcodePayType.UnionPayBarcodePay }.Contains(x.ThirdPaymentType))
                .Select(x => x.PaymentPatternId).ToList();
            // With no third-party barcode payment pattern configured, there is nothing to count,
            // and the SQL below would otherwise get an empty IN list.
            if (onLinePaymentTypeIds == null || onLinePaymentTypeIds.Count <= 0)
                return false;

            //查询7天内是否存在线上支付
            string sql = $@"SELECT SUM(num) FROM (
                        SELECT COUNT(1) num FROM `consumption_payment` WHERE created_on>='{RMSDateTime.Now.AddDays(-6)}' 
                        AND status_code=1 AND payment_money>5 AND payment_type_id IN({string.Join(",", onLinePaymentTypeIds)})
                        UNION ALL
                        SELECT COUNT(1) num FROM `consumption_payment_history` WHERE created_on>='{RMSDateTime.Now.AddDays(-6)}' 
                        AND status_code=1 AND payment_money>5 AND payment_type_id IN({string.Join(",", onLinePaymentTypeIds)})
                    )temp;";
            // The query adds up the counts from the live and history payment tables and skips
            // payments of 5 or less. The window starts at now minus six days: run on the 10th at
            // 14:00, it counts rows created from the 4th at 14:00. Both inner COUNTs always return
            // a number, so the SUM is never null.
            return DbUtil.DataManager.IData.ExecuteScalar(sql).ToInt() > 0;
        }

        /// <summary>
        ///获取线上支付订单 
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo Get(long onlinePayId)
        {
            // Only a row with a normal status code is returned, so a record with any other status
            // code is not found by its id.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            conditionCollection.Add(new Condition("ConsumptionOnlinePayId", onlinePayId));

            return GetRepository<ConsumptionOnlinePayInfo>().GetModel(conditionCollection);
        }

        /// <summary>
        ///获取线上支付订单 
        /// </summary>
        /// <param name="onlinePayId"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetForUpdate(long onlinePayId)
        {
            // FOR UPDATE puts a MySQL row lock on the record. The lock lasts only as long as the
            // enclosing transaction, so callers must already have one open for this to serialize
            // concurrent updates.
            string sql = string.Format("SELECT * FROM consumption_online_pay WHERE status_code=1 AND consumption_online_pay_id={0} FOR UPDATE;", onlinePayId);
            var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false);
            if (dt.Rows.Count > 0)
            {
                // The first row is mapped to the model. When no normal row has this id, the method
                // returns null.
                return GetRepository<ConsumptionOnlinePayInfo>().GetModel(dt.Rows[0]);
            }
            return null;
        }

        /// <summary>
        /// 根据订单查询线上支付记录
        /// </summary>
        /// <param name="wholeOrderId"></param>
        /// <returns></returns>
        public List<ConsumptionOnlinePayInfo> FindByOrderId(long wholeOrderId, List<PayStatus> payStatus)
        {
            ConditionCollection conditionCollection = new ConditionCollection();
            // The status filter is added only when statuses are given. Null or an empty list
            // returns every status. Two statuses become a comma-joined string of their int values,
            // used with an In condition.
            if (payStatus != null && payStatus.Count > 0)
                conditionCollection.Add(new Condition("PayStatus", string.Join(",", payStatus.Select(o => (int)o)), OperationType.In));
            conditionCollection.Add(new Condition("OrderWholeBillId", wholeOrderId));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            // Sorting by created_on descending puts the newest attempt first.
            OrderBy orderby = new OrderBy() { FieldName = "created_on", SortType = SortTypeEnum.Desc };
            return GetRepository<ConsumptionOnlinePayInfo>().ListModel(conditionCollection, "", orderby);
        }

        /// <summary>
        /// 根据终端、订单关联的key和支付状态值查询对应的支付订单 ---主要用于扫吧点餐
        /// </summary>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetCurrentOrderOnLinePayInfoByTerminalId(int terminalId, BarcodePayType payType, PayStatus payStatus)
        {
            // Matches rows for this terminal whose order id and payment id are both zero. With
            // created_on descending, this is the newest such row in the requested status and
            // platform.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("PayStatus", (int)payStatus));
            conditionCollection.Add(new Condition("TerminalId", terminalId));
            conditionCollection.Add(new Condition("OrderWholeBillId", 0));
            conditionCollection.Add(new Condition("PaymentId", 0));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            conditionCollection.Add(new Condition("PayPlatform", (int)payType));
            OrderBy orderby = new OrderBy() { FieldName = "created_on", SortType = SortTypeEnum.Desc };
            return GetRepository<ConsumptionOnlinePayInfo>().GetModel(conditionCollection, "", orderby);
        }

        /// <summary>
        /// 根据终端、支付状态值查询对应的所有支付订单 ---主要用于扫吧点餐
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionOnlinePayInfo> GetOrderOnLinePayInfoByTerminalId(int terminalId, BarcodePayType payType, PayStatus payStatus)
        {
            // Uses the same filters as GetCurrentOrderOnLinePayInfoByTerminalId but returns every
            // match, newest first.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("PayStatus", (int)payStatus));
            conditionCollection.Add(new Condition("TerminalId", terminalId));
            conditionCollection.Add(new Condition("OrderWholeBillId", 0));
            conditionCollection.Add(new Condition("PaymentId", 0));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            conditionCollection.Add(new Condition("PayPlatform", (int)payType));
            OrderBy orderby = new OrderBy() { FieldName = "created_on", SortType = SortTypeEnum.Desc };
            return GetRepository<ConsumptionOnlinePayInfo>().ListModel(conditionCollection, "", orderby);
        }

        /// <summary>
        /// 根据支付流水号查询对应的支付订单
        /// </summary>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetOrderOnLinePayInfoByPaymentId(long paymentId, BarcodePayType payType)
        {
            // Only successful payments count, so a pending or failed attempt with the same payment
            // id is ignored.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("PayStatus", (int)PayStatus.PaySuccess));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            conditionCollection.Add(new Condition("PayPlatform", (int)payType));
            conditionCollection.Add(new Condition("PaymentId", paymentId));
            return GetRepository<ConsumptionOnlinePayInfo>().GetModel(conditionCollection);
        }

        /// <summary>
        /// 生成支付退款记录
        /// </summary>
        /// <returns></returns>
        public ConsumptionOnlinePayRefundInfo CreateRefundInfo(long consumptionOnlinePayId, int createBy, int terminalId,
            decimal refundMoney, long consumptionId, long paymentId, int mainTableId)
        {
            // The refund starts in the Start status. RefundId comes from SnowFlakeUtil, and
            // RefundTradeNo is a new GUID in "N" format: 32 hex digits, no hyphens. TradeNo and
            // ErrMsg stay empty until UpdateRefundStatus fills them.
            ConsumptionOnlinePayRefundInfo model = new ConsumptionOnlinePayRefundInfo
            {
                ConsumptionOnlinePayId = consumptionOnlinePayId,
                ConsumptionId = consumptionId,
                PaymentId = paymentId,
                MainTableId = mainTableId,
                CreatedBy = createBy,
                CreatedOn = RMSDateTime.Now,
                ErrMsg = string.Empty,
                RefundId = SnowFlakeUtil.GetId(),
                RefundMoney = refundMoney,
                RefundStatus = (int)RefundStatus.Start,
                RefundTradeNo = Guid.NewGuid().ToString("N"),
                StatusCode = (int)StatusCodeEnum.Normal,
                TerminalId = terminalId,
                TradeNo = string.Empty,
                TradeTime = RMSDateTime.Now,
            };
            // The model is returned after Create so the caller can use its generated RefundId and
            // RefundTradeNo.
            GetRepository<ConsumptionOnlinePayRefundInfo>().Create(model);

            return model;
        }

        /// <summary>
        /// 获取账单最新的一条需要退款的记录(通过账单Id 查询)
        /// </summary>
        /// <param name="consumptionId"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayRefundInfo GetNeedRefundInfo(long consumptionId)
        {
            // The join also requires the parent online payment to have a normal status code. The
            // query has no ORDER BY, so when several refunds with refund_status 1 exist, MySQL
            // decides which one LIMIT 1 returns.
            string sql = string.Format(@"SELECT re.* FROM consumption_online_pay_refund re 
INNER JOIN consumption_online_pay op ON op.consumption_online_pay_id=re.consumption_online_pay_id 
WHERE op.consumption_id={0} AND re.refund_status=1 AND re.status_code=1 AND op.status_code=1 LIMIT 1", consumptionId);

            return GetRepository<ConsumptionOnlinePayRefundInfo>().ListModelBySql(sql)
                .FirstOrDefault();
        }

        /// <summary>
        /// 根据退款记录id获取退款记录
        /// </summary>
        /// <param name="refundId"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayRefundInfo GetOfflineRefundInfo(long refundId)
        {
            // Looks the record up by the refundId value alone, with no status code filter.
            return GetRepository<ConsumptionOnlinePayRefundInfo>().GetModel(refundId);
        }

        /// <summary>
        /// 更新退款记录状态
        /// </summary>
        /// <param name="refundId"></param>
        /// <param name="status"></param>
        /// <param name="errMsg"></param>
        public void UpdateRefundStatus(long refundId, RefundStatus status, string outTradeId, string errMsg = "")
        {
            // Builds a bare model holding only the key and the three changed values. The field
            // list passed to Update limits the write to those columns.
            ConsumptionOnlinePayRefundInfo info = new ConsumptionOnlinePayRefundInfo
            {
                RefundId = refundId,
                RefundStatus = (int)status,
                ErrMsg = errMsg,
                TradeNo = outTradeId,
            };

            GetRepository<ConsumptionOnlinePayRefundInfo>().Update(info, "RefundId,RefundStatus,ErrMsg,TradeNo");
        }

        /// <summary>
        /// 根据交易单号获取线上支付订单 
        /// </summary>
        /// <param name="transNo"></param>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetOrderOnLinePayInfoByTransNo(string transNo, BarcodePayType payType)
        {
            // Only a successful payment on the given platform is matched by its trade order
            // number.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("PayStatus", (int)PayStatus.PaySuccess));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));
            conditionCollection.Add(new Condition("PayPlatform", (int)payType));
            conditionCollection.Add(new Condition("TradeOrderNo", transNo));
            return GetRepository<ConsumptionOnlinePayInfo>().GetModel(conditionCollection);
        }


        /// <summary>
        /// 添加线上支付订单
        /// </summary>
        /// <param name="info"></param>
        public void Add(ConsumptionOnlinePayInfo info)
        {
            // Any CreatedOn or TradeTime the caller set is overwritten. Both fields get the same
            // current time.
            info.TradeTime = info.CreatedOn = RMSDateTime.Now;
            GetRepository<ConsumptionOnlinePayInfo>().Create(info);
        }

        /// <summary>
        /// 更新线上支付订单
        /// </summary>
        /// <param name="info"></param>
        public void Update(ConsumptionOnlinePayInfo info)
        {
            // Writes the whole model, unlike the overload below, which takes a field list.
            GetRepository<ConsumptionOnlinePayInfo>().Update(info);
        }

        /// <summary>
        /// 更新线上支付订单指定字段
        /// </summary>
        /// <param name="info"></param>
        public void Update(ConsumptionOnlinePayInfo info, string fileds)
        {
            // fileds is a comma-separated list of property names, in the same form as in
            // UpdatePayStatus.
            GetRepository<ConsumptionOnlinePayInfo>().Update(info, fileds);
        }

        /// <summary>
        /// 同步支付流水到主表的同时更新支付订单状态
        /// </summary>
        /// <param name="info"></param>
        public void UpdatePayStatus(ConsumptionOnlinePayInfo info)
        {
            // Writes only PayStatus, TradeOrderNo and PaymentId. Other columns changed on info are
            // not saved by this call.
            GetRepository<ConsumptionOnlinePayInfo>().Update(info, "PayStatus,TradeOrderNo,PaymentId");
        }

        /// <summary>
        /// 更新聚惠付支付配置信息
        /// </summary>
        /// <param name="info"></param>
        /// <param name="jhfMerchantCode"></param>
        /// <param name="jhfAsesKey"></param>
        /// <param name="jhfPrivateKey"></param>
        public void UdpateJHFPayInfo(ConsumptionOnlinePayInfo info, string jhfMerchantCode, string jhfAsesKey, string jhfPrivateKey)
        {
            // The values are also set on the passed instance, so after the call the caller's
            // object matches the saved row.
            info.JhfMerchantCode = jhfMerchantCode;
            info.JhfAesKey = jhfAsesKey;
            info.JhfPrivateKey = jhfPrivateKey;
            Update(info, "JhfMerchantCode,JhfAesKey,JhfPrivateKey");
        }

        /// <summary>
        /// 查询未结算的支付宝支付信息
        /// </summary>
        public List<ConsumptionOnlinePayInfo> GetNoneDealAlipayList()
        {
            //查询正在支付中或支付状态未知的线上支付
            string sql = @"(SELECT cap.*  
FROM consumption_online_pay AS cap
INNER JOIN dining_order AS d ON cap.order_whole_bill_id = d.whole_bill_id 
WHERE cap.status_code = 1 AND cap.pay_status = 1 AND d.status_code = 1 AND d.order_status = 99 
LIMIT 100)
UNION ALL
(SELECT cap.*  
FROM consumption_online_pay AS cap
INNER JOIN dining_order_history AS d ON cap.order_whole_bill_id = d.whole_bill_id 
WHERE cap.status_code = 1 AND cap.pay_status = 1 AND d.status_code = 1 AND d.order_status = 99 
LIMIT 100) ";
            // Takes pay_status 1 rows linked to orders with order_status 99, from both the live
            // and the history order tables. Each half has its own LIMIT 100, so at most 200 rows
            // come back. The using block disposes the DataTable after mapping.
            using (var dt = DbUtil.DataManager.IData.ExecuteDataTable(sql, false))
            {
                // Returns an empty list rather than null when nothing matches.
                if (dt == null || dt.Rows.Count <= 0)
                    return new List<ConsumptionOnlinePayInfo>();

                return dt.ToList<ConsumptionOnlinePayInfo>(true);
            }
        }

        /// <summary>
        /// 获取退款记录
        /// </summary>
        /// <returns></returns>
        public List<ConsumptionOnlinePayRefundInfo> GetRefundList(long onlinePayId)
        {
            // Returns every normal refund record for the online payment, in no set order.
            ConditionCollection conditionCollection = new ConditionCollection();
            conditionCollection.Add(new Condition("ConsumptionOnlinePayId", onlinePayId));
            conditionCollection.Add(new Condition("StatusCode", (int)StatusCodeEnum.Normal));

            return GetRepository<ConsumptionOnlinePayRefundInfo>().ListModel(conditionCollection);
        }

        /// <summary>
        /// 根据微信的交易单号获取交易订单
        /// </summary>
        /// <returns></returns>
        public ConsumptionOnlinePayInfo GetByOutTradeNo(string outTradeNo)
        {
            // Matches on pay_serial_num, not trade_order_no, and applies no status code filter. A
            // null outTradeNo becomes an empty string, and MySqlHelper.EscapeString escapes quote
            // characters so the value stays inside the literal.
            string sql = "SELECT * FROM consumption_online_pay WHERE pay_serial_num='" + MySqlHelper.EscapeString(outTradeNo ?? string.Empty) + "' LIMIT 1";

            return GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(sql).FirstOrDefault();
        }

        /// <summary>
        /// 获取扫吧服务下单支付成功，但未下单成功的 待查询支付
        /// </summary>
        /// <param name="minute">开始时间距当前时间的分钟数</param>
        public List<ConsumptionOnlinePayInfo> GetNeedCheckScanbarPay(int minute)
        {
            // The window runs from minute minutes ago to 5 minutes ago. For example, with minute =
            // 30 it covers trades 30 to 5 minutes old. If minute is below 5, the lower bound is
            // later than the upper one and BETWEEN matches nothing.
            string sql = $@"SELECT * FROM `consumption_online_pay` WHERE trade_time BETWEEN '{RMSDateTime.Now.AddMinutes(-minute)}' AND '{RMSDateTime.Now.AddMinutes(-5)}' AND check_status<=1 AND pay_status<>3;";

            return GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 获取扫吧零食已支付成功 但仍未生成账单的支付
        /// </summary>
        /// <param name="minute">开始时间距当前时间的分钟数</param>
        public List<ConsumptionOnlinePayInfo> GetSnackScanPaySuccessNotBill(int minute)
        {
            // Joins each paid online payment to its payment and consumption, and keeps
            // consumptions with status 1 and order_property 3. The window runs from minute minutes
            // ago to 15 minutes ago. SELECT * returns the columns of all three tables, which are
            // mapped onto ConsumptionOnlinePayInfo.
            string sql = $@"SELECT * FROM `consumption_online_pay` op
INNER JOIN consumption_payment cp ON op.payment_id=cp.payment_id
INNER JOIN consumption c ON cp.consumption_id=c.consumption_id
WHERE 
trade_time BETWEEN '{RMSDateTime.Now.AddMinutes(-minute)}' AND '{RMSDateTime.Now.AddMinutes(-15)}' AND 
pay_status=3 AND c.consumption_status=1 AND c.order_property=3";

            return GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(sql);
        }

        /// <summary>
        /// 是否存在待导入的扫吧支付记录
        /// </summary>
        /// <returns></returns>
        public bool CheckExsistsImportScanbarPay()
        {
            // Returns true when any row with check_status 3 exists. The selected id must be
            // positive for the result to be true.
            string sql = "SELECT consumption_online_pay_id FROM consumption_online_pay WHERE check_status=3 LIMIT 1";
            return DbUtil.DataManager.IData.ExecuteScalar(sql).ToBigInt() > 0;

        }

        /// <summary>
        /// 获取需要导入扫吧支付的订单
        /// </summary>
        /// <returns></returns>
        public List<ScanbarPayErrorViewModel> GetNeedImportScanbarPay()
        {
            // LEFT JOINs keep payments with no matching order or consumption. IFNULL then sets
            // serial_number to an empty string and consumption_id to 0 for them. The order join
            // matches order_whole_bill_id against dining_order.order_id.
            string sql = @"SELECT 
IFNULL(c.serial_number, '') AS serial_number,
op.`trade_order_no`,op.`trade_money`,op.`created_on`,
IFNULL(c.consumption_id, 0) AS consumption_id,
op.`consumption_online_pay_id`
FROM consumption_online_pay op
LEFT JOIN dining_order o ON op.order_whole_bill_id = o.order_id
LEFT JOIN consumption c ON o.consumption_id = c.consumption_id
WHERE op.check_status = 3 ";

            // Each result row is mapped by column name into a ScanbarPayErrorViewModel, with
            // trade_order_no becoming OutTradeNo.
            return DbUtil.DataManager.IData.ExecuteDataTable(sql, false)
                .AsEnumerable().Select(dr => new ScanbarPayErrorViewModel()
                {
                    ConsumptionId = dr["consumption_id"].ToLong(),
                    CreatedOn = dr["created_on"].ToDateTime(),
                    OutTradeNo = dr["trade_order_no"].ToString(),
                    SerialNumber = dr["serial_number"].ToString(),
                    TradeMoney = dr["trade_money"].ToDecimal(),
                    OnlinePayId = dr["consumption_online_pay_id"].ToLong(),
                })
                .ToList();
        }

        /// <summary>
        /// 查询异常订单
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<ConsumptionOnlinePayInfo> GetExceptionOnlinePays(DateTime? startTime = null, DateTime? endTime = null)
        {
            // Uses the order loaded for the current user, or 0 when none is loaded.
            var orderId = UserOrderDishDataBiz.Instance.OrderData?.OrderId ?? 0;
            var terminalStr = string.Empty;
            var dateStr = string.Empty;
            // The terminal id comes from the current request context, so this method needs a
            // request with a terminal.
            var terminalId = ServiceContext.Current.RequestTerminal.TerminalId;
            // Payments from other terminals count only once they are at least 30 minutes old. The
            // time is cut to the minute by the format string.
            var otherTerminalIdsql = $"op.terminal_id <> {terminalId} AND op.created_on <= '{DateTime.Now.AddMinutes(-30).ToString("yyyy-MM-dd HH:mm")}'";
            // When an order is loaded, this terminal's payments for that same consumption are left
            // out, so only payments for other orders are reported.
            if (orderId > 0)
            {
                terminalStr = $" AND ( (op.terminal_id = {terminalId} AND c.consumption_id <> {orderId}) OR ({otherTerminalIdsql}))";
            }
            else
            {
                terminalStr = $" AND ( (op.terminal_id = {terminalId}) OR ({otherTerminalIdsql}))";
            }

            // A custom range is used only when both bounds are given. It starts at the beginning
            // of startTime's day and ends at 23:59:59 on endTime's day.
            if (startTime != null && endTime != null)
            {
                dateStr = $" AND op.created_on BETWEEN '{startTime.Value.Date.ToDateString()}' AND '{endTime.Value.ToString("yyyy-MM-dd 23:59:59")}'";
            }
            else
            {
                // By default, the range runs from midnight three days ago to 30 minutes ago.
                dateStr = $" AND op.created_on BETWEEN '{DateTime.Now.AddDays(-3).Date.ToDateString()}' AND '{DateTime.Now.AddMinutes(-30).ToString("yyyy-MM-dd HH:mm")}'";
            }

            // Takes pay_status 1 or 3. A row with consumption_id 0 is included whenever it falls
            // in the date range, because the terminal filter applies only to rows linked to an
            // unfinished consumption with order_property 3.
            var orderSql = @"SELECT * FROM `consumption_online_pay` op
LEFT JOIN consumption_payment cp ON op.payment_id=cp.payment_id
LEFT JOIN consumption c ON cp.consumption_id=c.consumption_id
WHERE 1=1 AND op.pay_status in (1,3)"
+ dateStr + @"
AND (op.consumption_id = 0 
    OR (op.consumption_id > 0 AND c.order_property = 3 and c.consumption_status <> 99 " + terminalStr + @"))
ORDER BY op.created_on desc;";
            // Rows come back newest first, following the ORDER BY on op.created_on.
            return GetRepository<ConsumptionOnlinePayInfo>().ListModelBySql(orderSql);
        }
        #endregion

    }
}
